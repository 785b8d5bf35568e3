/*
 * Presents one object of reference type T as a one-row bindable list, whose columns are T's public
 * instance members that carry a visible attribute. GetItemProperties builds one nested descriptor
 * per such member. The descriptor reads and writes the member through ReflectUti and passes each
 * value through MathUti.ScaleValue with the member's ScaleAttribute and the shared vScale
 * dictionary. Descriptor writes, indexer sets, Reset and Refresh raise ListChanged. The add,
 * insert and remove members change nothing, so the row changes only when the object is replaced or
 * reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace TeltaZo
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class BindingExpandableAttribute : Attribute
    {
        /// <summary>
        /// Set from the constructor argument, false by default; being internal, it can be read only
        /// from code in the same assembly.
        /// </summary>
        internal bool autoAdd;
        public BindingExpandableAttribute(bool autoAdd = false)
        {
            this.autoAdd = autoAdd;
        }
    }

    public class BindingObject<T> : ITypedList, IList<T>, IBindingList where T : class
    {
        /// <summary>
        /// The single item the list exposes; Reset() with no argument sets it to null.
        /// </summary>
        T obj;
        /// <summary>
        /// Read through catalog.vScale on every descriptor get and set, so assigning a new
        /// dictionary here affects later reads and writes at once; it may be null, which is the
        /// constructor default.
        /// </summary>
        public Dictionary<object, double> vScale;
        public BindingObject(T obj, Dictionary<object, double> vScale = null)
        {
            this.obj = obj;
            this.vScale = vScale;
        }

        public int count => 1;

        /// <summary>
        /// Backing delegates for the events below; each add and remove accessor merges or detaches
        /// handlers with Delegate.Combine and Delegate.Remove.
        /// </summary>
        event ListChangedEventHandler listChanged;
        public event ListChangedEventHandler ListChanged
        {
            add { listChanged = (ListChangedEventHandler)Delegate.Combine(listChanged, value); }
            remove { listChanged = (ListChangedEventHandler)Delegate.Remove(listChanged, value); }
        }

        event EventHandler onAdd;
        public event EventHandler OnAdd
        {
            add { onAdd = (EventHandler)Delegate.Combine(onAdd, value); }
            remove { onAdd = (EventHandler)Delegate.Remove(onAdd, value); }
        }
        event EventHandler onRemove;
        public event EventHandler OnRemove
        {
            add { onRemove = (EventHandler)Delegate.Combine(onRemove, value); }
            remove { onRemove = (EventHandler)Delegate.Remove(onRemove, value); }
        }
        event EventHandler onReplace;
        public event EventHandler OnReplace
        {
            add { onReplace = (EventHandler)Delegate.Combine(onReplace, value); }
            remove { onReplace = (EventHandler)Delegate.Remove(onReplace, value); }
        }

        /// <summary>
        /// Swaps in a new object, or null by default, then raises Reset with index -1 so bound
        /// controls reload every row and column.
        /// </summary>
        public void Reset(T obj = null)
        {
            this.obj = obj;
            listChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        /// <summary>
        /// The index defaults to 0, the only row, which is what the descriptor's SetValue relies
        /// on.
        /// </summary>
        void RaiseListChanged(ListChangedType type, int index = 0)
        {
            listChanged?.Invoke(this, new ListChangedEventArgs(type, index));
        }

        /// <summary>
        /// Raises the same Reset notification as Reset but keeps the current object, for when it
        /// changed outside the descriptors.
        /// </summary>
        public void Refresh()
        {
            listChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return GetType().Name;
        }
        /// <summary>
        /// A member becomes a column only if it has a VisibleAttribute whose visible field is true;
        /// members without the attribute are left out. The caption, built with key code and unit
        /// title shown, becomes the descriptor's name.
        /// </summary>
        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            List<PropertyDescriptor> pds = new List<PropertyDescriptor>();
            foreach (MemberInfo pi in typeof(T).EnumFields(BindingFlags.Public | BindingFlags.Instance, recursive: true))
            {
                if (pi.HasAttribute<VisibleAttribute>())
                {
                    if (pi.Attribute<VisibleAttribute>().visible)
                    {
                        string title = pi.GetCaption(null, ShowKeyCode: true, ShowUnitTitle: true);
                        pds.Add(new PackageStack(this, title, pi));
                    }

                }

            }
            return new PropertyDescriptorCollection(pds.ToArray());
        }

        /// <summary>
        /// Uses reference identity rather than Equals, so a distinct but equal copy of the object
        /// gets -1.
        /// </summary>
        public int IndexOf(T item)
        {
            if (!object.ReferenceEquals(obj, item))
                return -1;
            return 0;
        }
        public void Insert(int index, T item)
        {
        }
        public void RemoveAt(int index)
        {
        }

        public void Add(T item)
        {
        }

        public void Clear()
        {
        }

        public bool Contains(T item)
        {
            return object.ReferenceEquals(obj, item);

        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            array[arrayIndex] = obj;
        }

        public bool Remove(T item)
        {
            return false;
        }

        /// <summary>
        /// Yields nothing when no object is held, otherwise exactly the one object.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            if (obj != null)
                yield return obj;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            yield return obj;
        }

        public bool IsReadOnly => false;


        public bool IsFixedSize => false;

        public int Count
        {
            get
            {
                return 1;
            }
        }

        public object SyncRoot => null;

        public bool IsSynchronized => false;

        /// <summary>
        /// The index is not checked; get returns the object and set replaces it, null included,
        /// then raises OnReplace before ListChanged ItemChanged at the given index.
        /// </summary>
        T IList<T>.this[int index]
        {
            get { return obj; }
            set
            {
                obj = value;
                onReplace?.Invoke(this, EventArgs.Empty);
                RaiseListChanged(ListChangedType.ItemChanged, index);

            }
        }
        public object this[int index]
        {
            get { return obj; }
            // A value that is null or not a T fails the as-cast and is ignored with no events; for
            // example, assigning a string when T is another class leaves the object unchanged.
            set
            {
                T v = value as T;
                if (object.ReferenceEquals(v, null))
                    return;
                obj = v;
                onReplace?.Invoke(this, EventArgs.Empty);
                RaiseListChanged(ListChangedType.ItemChanged, index);

            }
        }

        public int Add(object value)
        {
            return 0;
        }


        public bool Contains(object value)
        {
            return object.ReferenceEquals(obj, value);
        }

        public int IndexOf(object value)
        {
            if (!object.ReferenceEquals(value, obj))
                return -1;
            return 0;
        }


        public void Insert(int index, object value)
        {
        }

        public void Remove(object value)
        {
        }

        public void CopyTo(Array array, int index)
        {

        }


        /// <summary>
        /// Together these tell binding consumers that cells may be edited but rows may not be added
        /// or deleted.
        /// </summary>
        public bool AllowNew => false;
        public bool AllowEdit => true;
        public bool AllowRemove => false;

        /// <summary>
        /// Reports change notification, since ListChanged is raised on edit, replace and
        /// reset.
        /// </summary>
        public bool SupportsChangeNotification => true;

        public bool SupportsSearching => false;

        public bool SupportsSorting => false;

        public bool IsSorted => false;

        public PropertyDescriptor SortProperty => null;

        public ListSortDirection SortDirection => ListSortDirection.Ascending;

        public object AddNew()
        {
            return null;
        }

        public void AddIndex(PropertyDescriptor property)
        {
        }

        public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
        }

        public int Find(PropertyDescriptor property, object key)
        {
            return 0;
        }

        public void RemoveIndex(PropertyDescriptor property)
        {
        }

        public void RemoveSort()
        {
        }
        /// <summary>
        /// Nested descriptor for one member; it keeps the owning list so it can read vScale and
        /// raise ListChanged after a write.
        /// </summary>
        class PackageStack : PropertyDescriptor
        {
            MemberInfo mi;
            BindingObject<T> catalog;
            /// <summary>
            /// The caption becomes the descriptor name, and no attribute array is passed to the
            /// base.
            /// </summary>
            public PackageStack(BindingObject<T> catalog, string title, MemberInfo mi) : base(title, null)
            {
                this.catalog = catalog;
                this.mi = mi;
            }
            /// <summary>
            /// Reports the type the member was reflected from, which for members found on T is T or
            /// one of its bases.
            /// </summary>
            public override Type ComponentType
            {
                get
                {
                    return mi.ReflectedType;
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return mi.IsReadOnly();
                }
            }

            public override Type PropertyType
            {
                get
                {
                    return mi.FieldType();
                }
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            /// <summary>
            /// A null component gives null; otherwise the raw member value is passed to ScaleValue
            /// with the member's ScaleAttribute, vScale and false, while SetValue passes true with
            /// the same attribute and dictionary.
            /// </summary>
            public override object GetValue(object component)
            {
                if (component == null)
                    return null;
                return MathUti.ScaleValue(ReflectUti.GetValue(mi, component), mi.Attribute<ScaleAttribute>(), catalog.vScale, false);
            }

            public override void ResetValue(object component)
            {
            }

            public override void SetValue(object component, object value)
            {
                // A null component is ignored without any write or notification.
                if (component == null)
                    return;
                ReflectUti.SetValue(mi, component, MathUti.ScaleValue(value, mi.Attribute<ScaleAttribute>(), catalog.vScale, true));
                // Raises ItemChanged at index 0, the only row, so bound controls redraw the edited
                // cell.
                catalog.RaiseListChanged(ListChangedType.ItemChanged);
            }

            /// <summary>
            /// Returning false tells designer serialization never to persist these values.
            /// </summary>
            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }

        }

        /// <summary>
        /// Carries the object in newObject for handlers of onNew, whose backing delegate uses the
        /// same Combine and Remove pattern as the other events.
        /// </summary>
        public class NewArgs
        {
            public T newObject;

        }
        public delegate void NewEvent(object sender, NewArgs e);
        NewEvent onNewHandler;
        public event NewEvent onNew
        {
            add { onNewHandler = (NewEvent)Delegate.Combine(onNewHandler, value); }
            remove { onNewHandler = (NewEvent)Delegate.Remove(onNewHandler, value); }
        }



    }
}
