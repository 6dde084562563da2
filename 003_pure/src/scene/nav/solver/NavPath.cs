/*
 * Keeps ordered path points as Vector4 in a pooled list, with the first and last points also held
 * in startPoint and endPoint. Dispose, or the finalizer, hands the list back to the pool once and
 * sets path to null.
 */
using pure.utils.memory;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace pure.scene.nav.solver
{
    public class NavPath:IDisposable
    {
        public int numNode => path.Count;
        public List<Vector4> path{ get; private set; }
        public Vector3 startPoint;
        public Vector3 endPoint;
        public int jumpId;
        public NavPath()
        {
            this.path = ListPool<Vector4>.Get();
        }

        /// <summary>
        /// Skips a point whose x, y and z equal those of the previous point. w is not compared, so
        /// a repeat that differs only in w is dropped.
        /// </summary>
        public void AddPoint(Vector4 v)
        {
            if (numNode==0)
            {
                path.Add(v);
                startPoint = v;
                endPoint = v;
                return;
            }
            else
            {
                var nv = (Vector3)v;
                var ov = (Vector3)path[path.Count - 1];
                if (nv != ov)
                {
                    path.Add(v);
                    endPoint = v;
                }
            }
        }

        /// <summary>
        /// path is null afterwards, so numNode, AddPoint and ToString throw if called after
        /// Dispose.
        /// </summary>
        private void ReturnList()
        {
            if(path!=null)
            {
                ListPool<Vector4>.Release(path);
                path = null;
            }
        }

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.AppendFormat("jumpId{0}\r\n",jumpId);
            sb.AppendFormat("start {0}\r\n",startPoint);
            sb.AppendFormat("end {0}\r\n", endPoint);
            for (int k=0;k<path.Count;k++)
            {
                sb.AppendFormat("{0},{1}\r\n",k,path[k]);
            }
            return sb.ToString();
        }

        ~NavPath()
        {
            ReturnList();
        }

        public void Dispose()
        {
            ReturnList();
        }
    }
}
