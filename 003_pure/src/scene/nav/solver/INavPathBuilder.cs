/*
 * Describes a path builder that is given a node, criteria and a radius. Start runs it, and GetPath
 * returns an array of the paths it built.
 */
using pure.scene.nav.edit;

namespace pure.scene.nav.solver {
    public interface INavPathBuilder {
        NavNode node { set; }
        INavPathCriteria criteria { set; }
        float radius { get; set; }
        NavPath[] GetPath();
        void Start();
    }
}
