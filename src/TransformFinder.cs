/*
 * Caches lookups of descendant Transforms under one root, by slash-separated path or by object
 * name, along with components fetched from them. On first use a path goes to Transform.Find, and
 * the result is remembered. Names resolve only for objects already reached through a path, because
 * name entries are filled only when a path lookup succeeds. The list constructor looks up each
 * given string to fill the cache. Transforms are keyed by GetHashCode in all the tables.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace Saga
{

    // 終了時に開放するのでUnity5またぎはしない。
    // 毎回Gcしてくれるので、破棄する必要はない

    public class TransformFinder
    {
        private Transform root;

        private Dictionary<int, Transform> transformPool;
        /// <summary>
        /// One name can map to several transforms reached by different paths. The same id is not
        /// listed twice under a name.
        /// </summary>
        private Dictionary<string, List<int>> nameToHash;
        private Dictionary<string, int> pathToHash;
        /// <summary>
        /// Per-transform table of components keyed by requested type, filled by Find&lt;T&gt;.
        /// </summary>
        private Dictionary<int, Dictionary<System.Type, Component>> componentPool;

        public TransformFinder(Transform _rootTransform)
        {
            this.root = _rootTransform;

            transformPool = new Dictionary<int, Transform>();
            nameToHash = new Dictionary<string, List<int>>();
            pathToHash = new Dictionary<string, int>();
            componentPool = new Dictionary<int, Dictionary<System.Type, Component>>();
        }

        public TransformFinder(Transform _rootTransform, List<string> _pathes) : this(_rootTransform)
        {
            foreach (var p in _pathes)
            {
                Find(p);
            }
        }

        /// <summary>
        /// A string containing '/' is treated as a path. Otherwise it is a cached name, and the
        /// first match is returned. With _childPath, the child path is appended to that match's
        /// cached path, which is the first path entry holding its id. For an unknown name with
        /// _childPath, the name is used as a path prefix. Example: Find("Panel", "Button") looks up
        /// "Panel/Button".
        /// </summary>
        public Transform Find(string _str, string _childPath = null)
        {
            if (_str.IndexOf("/") != -1)
            {
                return FindByPath(_str, _childPath);
            }

            var results = Finds(_str);
            if (results.Count == 0)
            {
                return _childPath == null ? null : FindByPath(_str, _childPath);
            }

            var target = results.First();
            if (_childPath != null)
            {
                var hash = target.GetHashCode();
                var path = pathToHash.First(x => (x.Value == hash)).Key;
                return FindByPath(path, _childPath);
            }

            return target;
        }

        /// <summary>
        /// GetComponent results are cached per transform and type, including a missing component.
        /// So a component added later is not seen for that pair.
        /// </summary>
        public T Find<T>(string _str, string _childPath = null) where T : Component
        {
            var t = Find(_str, _childPath);
            if (t == null) return default(T);

            var pid = t.GetHashCode();
            if (!componentPool.TryGetValue(pid, out var componentTable))
            {
                componentTable = new Dictionary<System.Type, Component>();
                componentPool.Add(pid, componentTable);
            }

            Component component;
            var type = typeof(T);

            if (!componentPool[pid].TryGetValue(type, out component))
            {
                component = t.GetComponent<T>();
                componentPool[pid].Add(type, component);
            }

            return component as T;
        }

        // 取得.同じ名前のオブジェクトが複数ある場合は下位から配列に入れる
        // 1 つの場合でも複数のHitした時でもパスの順序が上位が最優先とする
        public List<Transform> Finds(string _name)
        {
            var results = new List<Transform>();
            if (!nameToHash.ContainsKey(_name))
            {
                return results;
            }

            foreach (var h in nameToHash[_name])
            {
                results.Add(transformPool[h]);
            }

            return results;
        }

        /// <summary>
        /// Joins the two parts with a single slash when the child lacks a leading one. Example:
        /// "A/B" + "C" becomes "A/B/C". Only hits are cached, so a path that is not found is
        /// searched again on every call.
        /// </summary>
        private Transform FindByPath(string _path, string _childPath = null)
        {
            if (_childPath != null)
            {
                if (_childPath[0] != '/')
                {
                    _childPath = "/" + _childPath;
                }
                _path += _childPath;
            }

            int hashCode;
            Transform trn;

            if (pathToHash.TryGetValue(_path, out hashCode))
            {
                trn = transformPool[hashCode];
            }
            else
            {
                trn = root.Find(_path);
                if (trn != null)
                {
                    hashCode = AddHashPool(trn);
                    pathToHash.Add(_path, hashCode);
                }
            }

            return trn;
        }

        /// <summary>
        /// Registers a found transform under its id and its current name, so later name lookups
        /// through Finds can reach it.
        /// </summary>
        private int AddHashPool(Transform _trn)
        {
            int pid = _trn.GetHashCode();
            transformPool.Add(pid, _trn);

            string name = _trn.name;
            if (!nameToHash.ContainsKey(name))
            {
                nameToHash.Add(name, new List<int>());
            }

            if (!nameToHash[name].Contains(pid))
            {
                nameToHash[name].Add(pid);
            }

            return pid;
        }
    }
}
