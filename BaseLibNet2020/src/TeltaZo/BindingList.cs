/*
 * Wraps a List<T> so it can be data-bound as an IBindingList, an ITypedList and an IList<T>. When
 * init is true, construction reflects over T's public instance members in BuildColumns and builds
 * a tree of AddinProvider nodes, each owning a QueueStack PropertyDescriptor. GetItemProperties
 * flattens that tree into the descriptor collection. Add, insert, remove, clear and indexer writes
 * update the backing list, raise the specific hooks (OnAdd, onAfterAdd, OnRemove, onRemove,
 * OnReplace), then call Changed, which raises ListChanged and OnRecordChanged. While the backing
 * list is null, reads return empty, null or NullI results and writes are ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TeltaZo
{
	/// <summary>
	/// Extends IBindingList with lower and upper count bounds and a lowercase count that mirrors
	/// Count.
	/// </summary>
	public interface IBindingListBase : IBindingList {
		int minCount { get; set; }
		int maxCount { get; set; }
		int count { get; }
	}

	public partial class BindingList<T> : IBindingListBase, ITypedList, IList<T> where T : class {
		
		/// <summary>
		/// Holds the caller's list by reference, so outside changes to it show through without
		/// raising events; it may be null.
		/// </summary>
		protected List<T> _list;

		/// <summary>
		/// When set, AddNew uses newType.Create() instead of creating a plain T as its last
		/// fallback.
		/// </summary>
		Type newType;

		public Dictionary<object, double> vScale;

		/// <summary>
		/// Top-level column nodes from Init; nested columns hang off each node's SubItems.
		/// </summary>
		List<AddinProvider> columns = new List<AddinProvider>();


		#region events
		public event ListChangedEventHandler ListChanged;
		public event EventHandler OnAdd;
		public event EventHandler OnRemove;
		public event EventHandler OnReplace;
		public event RecordChangedHandler OnRecordChanged;

		/// <summary>
		/// Passing init false skips column building, so a caller can first set expandGrupsCount or
		/// the list and then call Init itself.
		/// </summary>
		protected BindingList(List<T> list, Type newType, Dictionary<object, double> vScale, bool init)
		{
			_list = list;
			this.newType = newType;
			this.vScale = vScale;
			if (init) Init();
		}
		public BindingList(List<T> list = null, Type newType = null, Dictionary<object, double> vScale = null)
			: this(list, newType, vScale, true)
		{
		}
		/// <summary>
		/// Rebuilds from scratch with a fresh paths list, so calling it again re-evaluates
		/// expandable group sizes against the current records.
		/// </summary>
		protected void Init()
		{
			columns.Clear();
			var paths = new List<string>();
			BuildColumns(null, typeof(T), columns, paths);
		}
		/// <summary>
		/// Builds the column tree for the members of type. Top-level expandable sub-lists are only turned
		/// into columns when some record holds more than one item, or when expandGrupsCount is
		/// assigned with a value above 1. Paths already listed in paths are skipped, so a member
		/// reachable twice yields one column.
		/// </summary>
		void BuildColumns(AddinProvider parent, Type type, List<AddinProvider> columnList, List<String> paths, int id = int.MaxValue)
		{
			foreach (MemberInfo member in ReflectUti.EnumFields(type, BindingFlags.Public | BindingFlags.Instance, true))
			{
				// Members whose type implements IBindingList only become columns as top-level
				// expandable groups; otherwise they are skipped.
				if (member.FieldType().GetInterface("IBindingList") != null)
				{
					// Both return statements below leave the whole method, so members enumerated
					// after the first top-level expandable list get no columns in this call.
					if (ReflectUti.HasAttribute<BindingExpandableAttribute>(member) && parent == null && _list != null)
					{
						// Example: if the records hold sub-lists of 0, 2 and 3 items, cnt ends at
						// 3, giving three slot sub-trees under the group column.
						int cnt = 0;
						if (!Defs.IsNull(expandGrupsCount))
							cnt = expandGrupsCount;
						else
							foreach (T item in _list)
							{
								var v = member.GetValue(item) as System.Collections.IList;
								if (v != null)
									cnt = Math.Max(cnt, v.Count);
							}
						if (cnt > 1)
						{
							var group = ReflectUti.Attribute<BindingExpandableAttribute>(member);
							AddinProvider column = new AddinProvider()
							{
								parent = parent,
								prop = member,
								name = ReflectUti.GetCaption(member, null, true, true),
								autoAdd = group.autoAdd
							};
							paths.Add(column.GetFullPath());
							column.descriptor = new QueueStack(this, column, column.GetFullPath(), true);
							columnList.Add(column);
							// The element type is read from the list's Item indexer, so the slots
							// are built from the sub-list's item members.
							Type subtype = member.FieldType().GetProperty("Item").PropertyType;

							int slot = 0;
							// One sub-tree is built per sub-list slot, each with its own id from slot
							// (0, 1, 2 for three slots), so their paths stay distinct in
							// paths.
							for (int i = 0; i < cnt; i++)
							{
								BuildColumns(column, subtype, column.SubItems, paths, slot++);
							}
							return;
						}
						return;
					}

				}
				else if (member.FieldType().GetInterface("IBindingList") == null)
				{
					if (member.FieldType().GetInterface("IBindingList") == null)
					{
						AddinProvider column = null;
						// Only a VisibleAttribute can hide a column; NameAttribute and
						// SerializeAttribute columns stay browsable.
						bool visible = true;
						// The caption comes from the first non-empty name among VisibleAttribute,
						// NameAttribute and SerializeAttribute; a member without any of these gets
						// no column, and its own members are not explored.
						if (ReflectUti.HasAttribute<VisibleAttribute>(member))
						{
							if (!string.IsNullOrEmpty(ReflectUti.Attribute<VisibleAttribute>(member).name))
							{
								VisibleAttribute visibleAttribute = ReflectUti.Attribute<VisibleAttribute>(member);
								visible = visibleAttribute.visible;
								column = new AddinProvider()
								{
									parent = parent,
									prop = member,
									name = visibleAttribute.name,
									id = id
								};
							}
						}
						if (column == null && ReflectUti.HasAttribute<NameAttribute>(member))
						{
							if (!string.IsNullOrEmpty(ReflectUti.Attribute<NameAttribute>(member).name))
							{
								NameAttribute n = ReflectUti.Attribute<NameAttribute>(member);
								column = new AddinProvider()
								{
									parent = parent,
									prop = member,
									name = n.name,
									id = id
								};
							}
						}
						if (column == null && ReflectUti.HasAttribute<SerializeAttribute>(member))
						{
							if (!string.IsNullOrEmpty(ReflectUti.Attribute<SerializeAttribute>(member).name))
							{
								SerializeAttribute serializeAttribute = ReflectUti.Attribute<SerializeAttribute>(member);
								column = new AddinProvider()
								{
									parent = parent,
									prop = member,
									name = serializeAttribute.name,
									id = id
								};
							}
						}

						if (column != null)
						{
							if (!paths.Contains(column.GetFullPath()))
							{
								paths.Add(column.GetFullPath());
								column.descriptor = new QueueStack(this, column, column.GetFullPath(), visible);
								columnList.Add(column);
								// Class-typed members, strings included, are expanded into nested
								// columns under this one.
								if (column.prop.FieldType().IsClass)
								{
									if (!Defs.IsNull(id))
									{
										BuildColumns(column, column.prop.FieldType(), column.SubItems, paths, int.MaxValue - 1);
									}
								}
							}
						}
					}

				}
			}
		}


		/// <summary>
		/// Replacing the list raises Reset but does not rebuild the columns; call Init if
		/// expandable group sizes depend on the new records.
		/// </summary>
		public List<T> list
		{
			get { return _list; }
			set { this._list = value; Changed(ListChangedType.Reset); }
		}

		/// <summary>
		/// Called with no argument, it detaches the list, so the object becomes empty and
		/// IsReadOnly turns true.
		/// </summary>
		public void Reset(List<T> list = null)
		{
			this._list = list;
			Changed(ListChangedType.Reset);
		}

		/// <summary>
		/// The record sent to OnRecordChanged is obj when given, otherwise _list[index]. Example:
		/// Changed(ItemAdded, 4) on a five-item list reports _list[4], and a Reset on a non-empty
		/// list reports the first item. Removals pass obj because index may no longer be valid.
		/// </summary>
		protected void Changed(ListChangedType type, Int32 index = 0, T obj = null)
		{
			if (ListChanged != null)
				ListChanged(this, new ListChangedEventArgs(type, index));

			if (OnRecordChanged != null)
				OnRecordChanged(this, new RecordChangedArgs
				{
					type = type,
					record = obj == null && _list != null && _list.Count != 0 ? _list[index] : obj
				});
		}

		/// <summary>
		/// Raises ItemDeleted at index 0 without changing the list; OnRecordChanged gets the first
		/// record, or null when the list is empty or missing.
		/// </summary>
		public virtual void Refresh()
		{
			Changed(ListChangedType.ItemDeleted);
		}


		int _minCount;
		int _maxCount;

		/// <summary>
		/// minCount is checked by RemoveAt, Remove and Clear, which refuse to shrink the list at or
		/// below it.
		/// </summary>
		public int minCount { get { return _minCount; } set { _minCount = value; } }
		public int maxCount { get { return _maxCount; } set { _maxCount = value; } }

		public int count { get { return Count; } }
		/// <summary>
		/// Defs.Null means unset. Once set, BuildColumns uses it as the slot count instead of
		/// scanning records, so it must be assigned before Init runs.
		/// </summary>
		public int expandGrupsCount = (int)Defs.Null;

		#endregion


		

		#region IBindingList Members

		/// <summary>
		/// Ignores listAccessors and names the list after its own runtime type.
		/// </summary>
		public string GetListName(System.ComponentModel.PropertyDescriptor[] listAccessors)
		{
			return ReflectUti.FriendlyName((this as IList).GetType());
		}


		/// <summary>
		/// Searches only top-level columns, not SubItems, so a nested path yields null just like an
		/// unknown one.
		/// </summary>
		public MemberInfo FindMember(string name)
		{
			var x = (from t in columns where t.GetFullPath() == name select t);
			if (x == null || x.Count() == 0)
				return (null);
			return x.First().prop;
		}

		/// <summary>
		/// listAccessors is ignored; the same descriptor set is returned for every caller.
		/// </summary>
		public PropertyDescriptorCollection GetItemProperties(System.ComponentModel.PropertyDescriptor[] listAccessors)
		{
			return (new PropertyDescriptorCollection(EnumDescriptors(columns).ToArray()));
		}

		partial class QueueStack : PropertyDescriptor
		{
			internal AddinProvider provider;
			BindingList<T> bindingList;
			bool browsable;

			public QueueStack(BindingList<T> bindingList, AddinProvider provider, string propertyName, bool browsable) : base(propertyName, null)
			{
				this.bindingList = bindingList;
				this.browsable = browsable;
				this.provider = provider;
			}

			/// <summary>
			/// Reports the type that reflected the leaf member rather than the row type T.
			/// </summary>
			public override Type ComponentType => provider.prop.ReflectedType;
			public override bool IsReadOnly => provider.prop.IsReadOnly();
			public override Type PropertyType => provider.prop.FieldType();

			public override bool CanResetValue(object component) => false;
			public override bool IsBrowsable => browsable;
			public override void ResetValue(object component) { }
			public override bool ShouldSerializeValue(object component) => false;

			/// <summary>
			/// Follows the provider chain from the row object down to this column; a null on the
			/// way gives null.
			/// </summary>
			public override object GetValue(object component)
			{
				object o = component;
				foreach (AddinProvider p in provider.GetChain())
				{
					if (o == null)
						return null;
					o = p.prop.GetValue(o);
				}
				return o;
			}

			/// <summary>
			/// Walks every chain link except the last to reach the object that owns the leaf
			/// member, then sets that member. For a chain Address then City it reads row.Address
			/// and sets City on it; a null along the way drops the write silently. Only this
			/// descriptor's own value-changed handlers are notified, not ListChanged.
			/// </summary>
			public override void SetValue(object component, object value)
			{
				object o = component;
				List<AddinProvider> chain = provider.GetChain();
				for (int i = 0; i < chain.Count - 1 && o != null; i++)
					o = chain[i].prop.GetValue(o);
				if (o == null)
					return;
				provider.prop.SetValue(o, value);
				OnValueChanged(component, EventArgs.Empty);
			}
		}

		partial class AddinProvider
		{
			internal string name;
			internal AddinProvider parent;
			internal MemberInfo prop;
			internal QueueStack descriptor;
			/// <summary>
			/// Slot number of an expandable group's sub-tree; Defs.Null when the node is outside a
			/// group.
			/// </summary>
			internal int id = (int)Defs.Null;
			internal bool autoAdd = false;

			internal List<AddinProvider> SubItems = new List<AddinProvider>();

			List<AddinProvider> chain;
			/// <summary>
			/// The chain runs root first and is cached on first use, so parent must not change
			/// after that.
			/// </summary>
			internal List<AddinProvider> GetChain()
			{
				if (chain == null)
				{
					chain = new List<AddinProvider>();
					var t = this;
					while (t != null) { chain.Insert(0, t); t = t.parent; }
				}
				return (chain);
			}

			public override string ToString()
			{
				// Joins the chain's names with '/' and appends the leaf member's friendly type
				// name.
				return (String.Join("/", GetChain().Select(t => t.name)) + '/' + ReflectUti.FriendlyName(prop.FieldType()));
			}
		}

		/// <summary>
		/// Yields every sibling at one level before any of their children. For A with A1 and A2,
		/// and B with B1, the order is A, B, A1, A2, B1.
		/// </summary>
		static IEnumerable<PropertyDescriptor> EnumDescriptors(List<AddinProvider> columnList)
		{
			foreach (AddinProvider column in columnList)
				yield return column.descriptor;
			foreach (AddinProvider column in columnList)
				foreach (var d in EnumDescriptors(column.SubItems))
					yield return d;
		}

		/// <summary>
		/// Returns Defs.NullI when there is no list, and the List's -1 when the item is absent.
		/// </summary>
		public int IndexOf(T item)
		{
			if (_list == null)
				return Defs.NullI;
			return _list.IndexOf(item);
		}

		public virtual void Insert(int index, T item)
		{
			if (_list == null)
				return;
			_list.Insert(index, item);
			DoAfterAdd(index, item);
		}

		/// <summary>
		/// OnAdd and onAfterAdd run first; Changed then reports _list[index], which is the added
		/// item, to OnRecordChanged.
		/// </summary>
		protected virtual void DoAfterAdd(int index, T item)
		{
			if (OnAdd != null)
				OnAdd(this, EventArgs.Empty);
			if (_onAfterAdd != null)
				_onAfterAdd(this, new AfterAddArgs { obj = item });
			Changed(ListChangedType.ItemAdded, index);
		}


		/// <summary>
		/// Runs right after the item leaves the list and before OnRemove and onRemove, for derived
		/// classes.
		/// </summary>
		protected virtual void EvRemoved(T obj)
		{
		}

		public virtual void RemoveAt(int index)
		{
			// With minCount 1 and one item, nothing is removed and no event fires. Because Count
			// is 0 without a list, a missing list also returns here when minCount is not negative.
			if (Count <= minCount)
				return;
			var t = _list[index];
			// Any onBeforeRemove handler can veto by clearing accept, since all handlers share one
			// args object.
			if (onBeforeRemove != null)
			{
				var b = new BeforeRemoveArgs { obj = t };
				onBeforeRemove(this, b);
				if (!b.accept)
					return;
			}
			_list.RemoveAt(index);
			EvRemoved(t);
			if (OnRemove != null)
				OnRemove(this, EventArgs.Empty);
			if (onRemove != null)
			{
				var e = new RemoveArgs { obj = t };
				onRemove(this, e);
			}
			// The removed object is passed because index now points at the next item or past the
			// end.
			Changed(ListChangedType.ItemDeleted, index,t);
		}

		public virtual void Add(T item)
		{
			if (_list == null)
				return;
			_list.Add(item);
			DoAfterAdd(_list.Count - 1, item);
		}

		/// <summary>
		/// Refused whenever minCount is above zero, even if Count exceeds it. A clear raises
		/// OnRemove once, skips onBeforeRemove, onRemove and EvRemoved, and Changed reports a null
		/// record because the list is now empty.
		/// </summary>
		public virtual void Clear()
		{
			if (_list == null || minCount > 0)
				return;
			_list.Clear();
			if (OnRemove != null)
				OnRemove(this, EventArgs.Empty);
			Changed(ListChangedType.Reset);
		}

		public bool Contains(T item)
		{
			if (_list == null)
				return false;
			return _list.Contains(item);
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			if (_list == null)
				return;
			_list.CopyTo(array, arrayIndex);
		}

		public virtual bool Remove(T item)
		{
			if (_list == null || Count <= minCount)
				return false;

			// IndexOf matches by Equals, so only the first equal item is removed.
			int index = _list.IndexOf(item);
			if (index < 0)
				return false;
			RemoveAt(index);
			return true;
		}

		/// <summary>
		/// Enumerates the live list lazily; changing the list during enumeration makes
		/// List&lt;T&gt;'s enumerator throw.
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			if (_list != null)
				foreach (T record in _list)
					yield return record;
		}

		System.Collections.IEnumerator IEnumerable.GetEnumerator()
		{
			if (_list != null)
				foreach (T record in _list)
					yield return record;
		}

		public bool IsReadOnly
		{
			get { return _list == null; }
		}

		public bool IsFixedSize => false;

		public virtual int Count
		{
			get
			{
				if (_list != null)
					return _list.Count;
				return 0;
			}
		}

		public object SyncRoot => null;

		public bool IsSynchronized => false;

		/// <summary>
		/// The typed setter accepts null, unlike the object indexer, and raises OnReplace before
		/// ItemChanged.
		/// </summary>
		T IList<T>.this[int index]
		{
			get
			{
				if (_list == null)
					return null;
				return _list[index];
			}
			set
			{
				if (_list == null) return;
				_list[index] = value;
				if (OnReplace != null)
					OnReplace(this, EventArgs.Empty);
				Changed(ListChangedType.ItemChanged, index);
			}
		}

		public virtual object this[int index]
		{
			get
			{
				if (_list == null)
					return null;
				return _list[index];
			}
			set
			{
				if (_list == null) return;
				// Values that are null or not a T are ignored without an exception.
				T val = value as T;
				if (val == null) return;
				_list[index] = val;
				if (OnReplace != null)
					OnReplace(this, EventArgs.Empty);
				Changed(ListChangedType.ItemChanged, index);
			}
		}

		/// <summary>
		/// Returns -1 for a missing list or a non-T value; otherwise it returns the appended item's
		/// index, Count - 1.
		/// </summary>
		public virtual int Add(object value)
		{
			if (_list == null)
				return(-1);
			var val = value as T;
			if (val == null)
				return (-1);
			Add(val);
			return (_list.Count - 1);
		}

		public bool Contains(object value)
		{
			if (_list == null)
				return false;
			T val = value as T;
			if (val == null) return false;
			return _list.Contains(val);
		}

		/// <summary>
		/// Gives Defs.NullI for a missing list or a non-T value, and -1 when a T is absent.
		/// </summary>
		public int IndexOf(object value)
		{
			if (_list == null)
				return Defs.NullI;
			T val = value as T;
			if (val == null) return Defs.NullI;
			return _list.IndexOf(val);
		}

		public virtual void Insert(int index, object value)
		{
			if (_list == null)
				return;
			T val = value as T;
			if (val == null) return;
			Insert(index, val);
		}

		public virtual void Remove(object value)
		{
			if (_list == null || Count <= minCount)
				return;
			T val = value as T;
			if (val == null) return;
			Remove(val);
		}

		public void CopyTo(System.Array array, int index)
		{
		}


		/// <summary>
		/// Index, sort and find members do nothing, consistent with SupportsSorting and
		/// SupportsSearching returning false.
		/// </summary>
		public void AddIndex(PropertyDescriptor property)
		{
		}

		public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
		{
		}

		public int Find(PropertyDescriptor property, object key)
		{
			return Defs.NullI;
		}

		public void RemoveIndex(PropertyDescriptor property)
		{
		}

		public void RemoveSort()
		{
		}

		public bool AllowNew { get { return true; } }
		public bool AllowEdit { get { return true; } }
		public bool AllowRemove { get { return true; } }
		public bool SupportsChangeNotification { get { return true; } }
		public bool SupportsSearching { get { return false; } }
		public bool SupportsSorting { get { return false; } }
		public bool IsSorted { get { return false; } }

		public PropertyDescriptor SortProperty
		{
			get { return null; }
		}

		public ListSortDirection SortDirection
		{
			get { return ListSortDirection.Ascending; }
		}
		#endregion

		#region Visitor
		public delegate void RecordChangedHandler(Object sender, RecordChangedArgs e);
		/// <summary>
		/// record is the affected object as chosen by Changed; it is null when no list or record is
		/// available.
		/// </summary>
		public class RecordChangedArgs : EventArgs
		{
			public ListChangedType type;
			public Object record;
		}
		#endregion

		#region new object
		public delegate void NewEvent(Object sender, NewArgs e);
		public class NewArgs
		{
			public T newObject;
		}
		public event NewEvent onNew;
		public virtual object AddNew()
		{
			return AddNew(true);
		}

		/// <summary>
		/// Each creation source is tried in turn until one yields an object: an onBeforeNew veto
		/// ends it with null; then onNew's newObject, where handlers share one args object so the
		/// last assignment wins; then a public static AddNewRecord on T invoked without arguments;
		/// then newType or ReflectUti.Create&lt;T&gt;. The record is appended directly, bypassing
		/// the virtual Add, and genEvents false raises no events.
		/// </summary>
		public object AddNew(bool genEvents)
		{
			if (_list == null) return null;
			if (onBeforeNew != null)
			{
				BeforeNewArgs b = new BeforeNewArgs { accept = true };
				onBeforeNew(this, b);
				if (!b.accept)
					return (null);
			}
			T r = null;
			if (onNew != null)
			{
				var e = new NewArgs();
				onNew(this, e);
				r = e.newObject;
			}
			if (r == null)
			{
				var m = typeof(T).GetMethod("AddNewRecord", BindingFlags.Static | BindingFlags.Public);
				if (m != null)
					r = m.Invoke(null, null) as T;
			}
			if (r == null)
				r = newType == null ? ReflectUti.Create<T>() : (T)newType.Create();

			if (r != null)
			{
				_list.Add(r);
				if (genEvents)
					DoAfterAdd(_list.Count - 1, r);
			}
			return r;
		}
		#endregion


		#region Event:onBeforeNew
		public delegate void BeforeNewEvent(Object sender, BeforeNewArgs e);
		/// <summary>
		/// accept starts true; any onBeforeNew handler sets it false to cancel AddNew.
		/// </summary>
		public class BeforeNewArgs
		{
			public Boolean accept;
			public BeforeNewArgs()
			{
				accept = true;
			}
		}
		public event BeforeNewEvent onBeforeNew;
		#endregion



		#region Event:onRemove
		public delegate void RemoveEvent(Object sender, RemoveArgs e);
		public class RemoveArgs
		{
			public T obj;
		}
		public event RemoveEvent onRemove;
		#endregion

		#region Event:onBeforeRemove
		public delegate void BeforeRemoveEvent(Object sender, BeforeRemoveArgs e);
		/// <summary>
		/// accept starts true; a handler sets it false to keep the item in the list.
		/// </summary>
		public class BeforeRemoveArgs
		{
			public T obj;
			public Boolean accept;
			public BeforeRemoveArgs()
			{
				accept = true;
			}
		}
		public event BeforeRemoveEvent onBeforeRemove;
		#endregion

		#region Event:onFieldChanged
		public delegate void FieldChangedEvent(Object sender, FieldChangedArgs e);
		public class FieldChangedArgs
		{
			public T obj;
			public Object value;
			public string fieldName;
		}
		public event FieldChangedEvent onFieldChanged;
		#endregion

	

		#region Event:_onAfterAdd
		public delegate void AfterAddEvent(Object sender, AfterAddArgs e);
		public class AfterAddArgs
		{
			public T obj;
		}
		/// <summary>
		/// A protected backing delegate lets derived classes raise or inspect onAfterAdd, which a
		/// field-like event would not allow; the explicit accessors combine and remove handlers on
		/// it.
		/// </summary>
		protected AfterAddEvent _onAfterAdd;
		public event AfterAddEvent onAfterAdd
		{
			add { _onAfterAdd = (AfterAddEvent)Delegate.Combine(_onAfterAdd, value); }
			remove { _onAfterAdd = (AfterAddEvent)Delegate.Remove(_onAfterAdd, value); }
		}
		#endregion

	}
}
