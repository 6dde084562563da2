/*
 * State carried while collecting Unity objects of type T: the callback, the root and current
 * objects, the scene, and the errors gathered.
 */
using System;
using System.Collections.Generic;
using pure.utils.mathTools;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace pure.assetdb {
    public class ObjectCollectionContext<T> where T : UnityEngine.Object {
        public Action<T> callback;
        public GameObject root;
        public GameObject current;
        public Scene scene;

        public void AppendError(string str) {
            // Prefixes each error with the scene name and the current object.
            var info = string.Format("{0} {1} {2}", scene.name, current, str);
            errorInfo.Add(info);
        }

        public List<string> errorInfo = new List<string>();
    }
}
