using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace TeltaZo
{
    /// <summary>
    /// 可以把Dictionary绑定到控件上 ,克服了原来Binding Dictionary只读的情况
    /// </summary>
    public class BindingDictionary<Key, T> : BindingList<T>, IBindingListBase, ITypedList, IList<T>, IList, IBindingList where T : class
    {
        /// <summary>
        /// 通过Object的属性表示name字符串，从Dictionary的value映射到Key
        /// </summary>
        private string keyName;

        private IDictionary<Key, T> _dictionary;

        private WhereEventDelegate onWhere;

        /// <summary>
        /// accept starts false, so an OnWhere handler must set it to true to keep an item.
        /// </summary>
        public class WhereEventArgs : EventArgs
        {
            public T item;
            public bool accept;

            public WhereEventArgs()
            {
                accept = false;
            }
        }

        public delegate void WhereEventDelegate(object sender, WhereEventArgs e);

        public event WhereEventDelegate OnWhere
        {
            add
            {
                onWhere = (WhereEventDelegate)Delegate.Combine(onWhere, value);
            }
            remove
            {
                onWhere = (WhereEventDelegate)Delegate.Remove(onWhere, value);
            }
        }

        /// <summary>
        ///不和Dictionary绑定起来，自己维护List
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="newType"></param>
        /// <param name="vScale"></param>
        public BindingDictionary(string keyName, Type newType = null, Dictionary<object, double> vScale = null)
            : base(null, newType, vScale, false)
        {
            // This constructor keeps its own dictionary until one is assigned through the property
            // or through Reset.
            this.keyName = keyName;
            _list = new List<T>();
            _dictionary = new Dictionary<Key, T>();
            Init();
        }

        /// <summary>
        /// 创建和Bind Dictionary绑定起来的
        /// </summary>
        /// <param name="dictionary"></param>
        /// <param name="keyName"></param>
        /// <param name="newType"></param>
        /// <param name="vScale"></param>
        public BindingDictionary(IDictionary<Key, T> dictionary, string keyName, Type newType = null, Dictionary<object, double> vScale = null)
            : base(null, newType, vScale, true)
        {
            this.keyName = keyName;
            _list = new List<T>();
            _dictionary = dictionary;
            CopyFromDictionary();
            Init();
        }

        public IDictionary<Key, T> dictionary
        {
            get { return _dictionary; }
            // Assigning a dictionary rebuilds the list from it right away. Null gives an own empty
            // one.
            set { _dictionary = value ?? new Dictionary<Key, T>(); CopyFromDictionary(); }
        }

        /// <summary>
        /// 从Dictionary拷贝到 LIST
        /// </summary>
        private void CopyFromDictionary()
        {
            // Rebuilds the list from the dictionary values in enumeration order. With no OnWhere
            // handler every value is copied. With a handler, only values it accepts are copied.
            _list.Clear();
            if (_dictionary != null)
            {
                using (var listIterator = _dictionary.Values.GetEnumerator())
                {
                    while (listIterator.MoveNext())
                    {
                        T item = listIterator.Current;
                        if (onWhere != null)
                        {
                            var arg = new WhereEventArgs();
                            arg.item = item;

                            onWhere(this, arg);

                            if (!arg.accept)
                                continue;
                        }
                        _list.Add(item);
                    }
                }
            }
        }

        private Key GetKey(T item)
        {

            Key k = ReflectUti.FindPropertyByName<Key>(item, keyName, BindingFlags.Instance | BindingFlags.Public);
            // Each item must expose a non-null public instance property named keyName, otherwise
            // adding or removing it throws.
            if (k == null)
            {
                throw new Exception("非法加入key值到Dictionary,使用Default Object");
            }
            return k;
        }

        public void Reset(IDictionary<Key, T> dictionary = null)
        {
            // Passing null detaches the dictionary for an own empty one and leaves the list empty
            // before bound controls are told to reset.
            _dictionary = dictionary ?? new Dictionary<Key, T>();
            CopyFromDictionary();
            Changed(ListChangedType.Reset, 0, null);
        }

        /// <summary>
        /// 插入Key值
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public override void Insert(int index, T item)
        {
            if (_list == null)
                return;

            Key key = GetKey(item);

            // For a key that is already present, the list slot of the stored item gets the new
            // item, the index argument is ignored and no insert is raised.
            if (_dictionary.ContainsKey(key))
            {
                var oldItem = _dictionary[key];
                _list[_list.IndexOf(oldItem)] = item;
            }
            else
            {
                _dictionary[key] = item;
                base.Insert(index, item);
            }
        }

        //删除的时候，对dictionary的key取得item的属性值
        protected override void EvRemoved(T item)
        {
            Key key = GetKey(item);
            // Keeps the dictionary in step with removals done through the base list.
            _dictionary.Remove(key);
        }

        /// <summary>
        /// 加入Key值
        /// </summary>
        /// <param name="item"></param>
        public override void Add(T item)
        {
            if (_list == null)
                return;

            Key key = GetKey(item);

            // For a duplicate key, the list entry of the stored item is overwritten in place
            // rather than a second entry being appended.
            if (_dictionary.ContainsKey(key))
            {
                var oldItem = _dictionary[key];
                _list[_list.IndexOf(oldItem)] = item;
            }
            else
            {
                _dictionary[key] = item;
                base.Add(item);
            }
        }

        public override void Clear()
        {
            if (_list == null)
                return;
            // The dictionary is emptied first, so both collections end up empty together.
            _dictionary.Clear();
            base.Clear();
        }

        public override bool Remove(T item)
        {
            // Refuses to shrink below minCount and returns false for null items.
            if (_list == null || item == null || Count <= minCount)
                return false;

            Key key = GetKey(item);
            // The key is removed from the dictionary only after the list removal succeeds, so a
            // missing item leaves the dictionary untouched.
            bool bb = base.Remove(item);
            if (bb)
            {
                _dictionary.Remove(key);
            }
            return bb;
        }

        /// <summary>
        /// 重载取值项目，Index值
        /// </summary>
        public override object this[int index]
        {
            get { return base[index]; }
            set
            {
                if (_list == null)
                    return;

                T item = value as T;
                if (item == null)
                    return;

                Key key = GetKey(item);

                // Same duplicate-key rule as Add: an existing key replaces the stored item's slot,
                // not the slot at index.
                if (_dictionary.ContainsKey(key))
                {
                    var oldItem = _dictionary[key];
                    _list[_list.IndexOf(oldItem)] = item;
                }
                else
                {
                    _dictionary[key] = item;
                    base[index] = item;
                }
            }
        }

        public override int Add(object value)
        {
            T item = value as T;
            // Objects of another type are ignored and reported as -1.
            if (item == null)
                return -1;

            Add(item);
            // Returns the last list position even when an existing entry was replaced.
            return _list.Count - 1;
        }

        public override void Insert(int index, object value)
        {
            T item = value as T;
            if (item == null)
                return;

            Insert(index, item);
        }

        public override void Remove(object value)
        {
            T item = value as T;
            if (item == null)
                return;

            Remove(item);
        }

        public override object AddNew()
        {
            // The new object is created without being added, and is then registered under its key.
            object obj = AddNew(false);
            T item = obj as T;
            if (item == null)
                return null;

            Key key = GetKey(item);

            if (_dictionary.ContainsKey(key))
            {
                var oldItem = _dictionary[key];
                _list[_list.IndexOf(oldItem)] = item;
            }
            else
            {
                _dictionary[key] = item;
                DoAfterAdd(_dictionary.Count - 1, item);
            }

            return obj;
        }

        public override void Refresh()
        {
            // Rebuilding from the dictionary drops list entries the current filter now rejects.
            CopyFromDictionary();
            base.Refresh();
        }

    }

}
