/*
 * Spatial query contracts. IAoi inserts movables and collects those inside a Rect into a
 * caller-supplied collection, optionally filtered by an IAOIPredicator; IAoiBlock removes an
 * entity.
 */
using pure.physic;
using System.Collections.Generic;
using UnityEngine;
namespace game.physic {

    public interface IAOIPredicator<in T> where T : class, IMovable {
        bool Check(T obj);
    }

    public interface IAoiBlock
    {
        void Remove(IMovable entity);
    }



    public interface IAoi: System.IDisposable
    {
        void Insert(IMovable entity);

        void GetObjectInArea<T>(in Rect area, ICollection<T> to) where T : class, IMovable;

        /// <summary>
        /// Constraining TPredicator to a struct lets each call bind to the concrete filter type
        /// without boxing it as an interface.
        /// </summary>
        void GetObjectInArea<T, TPredicator>(in Rect area, ICollection<T> to, TPredicator predict) where T : class, IMovable where TPredicator : struct, IAOIPredicator<T>;

        void GetObjectInArea<T, TPredicator>(in Rect area, ICollection<T> to, ref TPredicator predict) where T : class, IMovable where TPredicator : struct, IAOIPredicator<T>;
    }

}
