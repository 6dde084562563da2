/*
 * Holds a snapshot of an attack source's skill settings plus mutable targeting state. The
 * constructor copies the scalar settings for every info type. It then loads the effect trees only
 * when smode is the enum's default value. The ready flag starts from the ok argument, can later be
 * set by MarkReady, and decides whether Fetch fills the locate info.
 */
using System.Collections.Generic;
using System.Text;
using game.ai.client;
using game.ai.entity;
using game.ai.firefx;
using pure.assetdb;
using pure.utils.debug;
using pure.utils.memory;
using UnityEngine;
using XLua;

namespace game.ai.machine.vo
{
    public class AttackVO
    {
        public readonly long uuid;
        public bool cdClearFlag;
        public AttackVO prev;
        public IModelEntity target;
        public Vector3 position;
        public bool done;
        public readonly long skillId;
        public readonly int typeSkillId;
        public readonly float minRange;
        public readonly float maxRange;
        public readonly float animSpeed;
        public readonly float fireRangeMul;
        public readonly SkillLocateMode locateMode;
        public readonly string locatePrefab;
        public readonly FireMode fireMode;
        public readonly bool error;
        public readonly bool bulletEliminator;
        public readonly IAttackSource source;
        internal int slot;
        public readonly AttackVoInfoType smode;

        public IList<FireFxRoot> fxlist { get; }

        public bool ready { get; private set; }

        /// <summary>
        /// Joins the source files with a ';' after each one. For example, two roots give "a;b;".
        /// </summary>
        public string fxFiles
        {
            get
            {
                var sb = new StringBuilder();
                for (var i = 0; i < fxlist.Count; i++)
                {
                    sb.AppendFormat("{0};", fxlist[i].sourceFile);
                }
                return sb.ToString();
            }
        }

        public FireLocation type = FireLocation.AssignPosition;

        public AttackVO(IAttackSource src, bool ok = false, AttackVoInfoType sm = AttackVoInfoType.FullInfo)
        {
            uuid = src.uuid;
            smode = sm;
            ready = ok;
            source = src;
            animSpeed = source.animSpeed;
            fireRangeMul = source.fireRangeMul;
            minRange = source.minRange;
            maxRange = source.maxRange;
            locateMode = (SkillLocateMode)source.locateMode;
            locatePrefab = source.locatePrefab;
            skillId = source.skillId;
            typeSkillId = source.typeSkillId;
            fireMode = (FireMode)source.fireMode;
            // For any non-default smode the constructor stops here, leaving bulletEliminator and
            // error false and fxlist null.
            if (smode != default(AttackVoInfoType)) return;

            // bulletEliminator is set when source.getBuffProperty(6) returns a positive value.
            bulletEliminator = source.getBuffProperty(6) > 0f;
            var files = to_stringlist(source.fxlist);
            // An empty file list is logged and flagged as an error, but construction still goes on
            // and creates an empty fxlist.
            if (files.Count == 0)
            {
                GlobalLogger.Error($"fireskill {skillId:X} fxlist is empty");
                error = true;
            }

            fxlist = new RecycleList<FireFxRoot>();
            for (var i = 0; i < files.Count; i++)
            {
                var file = files[i];
                // The first missing tree logs, sets error and returns, so fxlist keeps only the
                // roots loaded before it.
                if (!TreeFileUtils.TryGet<FireFxRoot>(file, out var root))
                {
                    GlobalLogger.Error($"Fx Tree {file} : {root} lost");
                    error = true;
                    return;
                }

                // The file name is stored on the root so that fxFiles can list it.
                root.sourceFile = file;
                fxlist.Add(root);
            }
        }

        public void Fetch(ref Action_SkillLocate info)
        {
            // info is always cleared, and it is filled only while the attack is not yet ready.
            info.Clear();
            if (ready) return;
            info.prefab = AssetUtils.AddressToGUID<GameObject>(locatePrefab);
            info.range = new Vector2(minRange, maxRange);
            info.skillId = skillId;
            info.slot = slot;
        }

        /// <summary>
        /// A one-way switch, because nothing in this type sets ready back to false.
        /// </summary>
        public void MarkReady()
        {
            ready = true;
        }

        /// <summary>
        /// Accepts a string list directly or converts a Lua table to a string array, and returns
        /// null for any other type.
        /// </summary>
        private static IList<string> to_stringlist(object obj)
        {
            if (obj is IList<string> list) return list;
            if (obj is LuaTable table) return table.Cast<string[]>();
            return null;
        }
    }
}
