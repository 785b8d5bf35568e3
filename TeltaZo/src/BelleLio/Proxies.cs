/*
 * Declares a flat set of internal holder types in BelleLio. Most are sealed classes with exactly
 * one static member. Some keep a single static field named nextMessage, which starts as null or
 * zeroed and is never assigned in this code. Others expose a static DisableReference method that
 * does one of three things: returns the RuntimeTypeHandle of a fixed type, allocates a new array
 * of the requested length, or overwrites a by-ref argument with its type's default value. None of
 * these members reads or calls another, so there is no shared state between them and no required
 * call order; an interface OptionsStack and a struct StubOptions complete the set.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Xml;

namespace BelleLio
{
    internal sealed class ActionEditor
    {
        /// <summary>
        /// typeof(...).TypeHandle yields the same handle on every call, and Type.GetTypeFromHandle
        /// turns it back into the Guid Type object; no Guid value is created.
        /// </summary>
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(Guid).TypeHandle;
        }
    }

    internal sealed class ActionHelper
    {
        /// <summary>
        /// Static, so one slot is shared by every caller in the process; it starts as null and
        /// nothing here sets it, so readers have to allow for null.
        /// </summary>
        internal static XmlNodeList nextMessage;
    }

    internal sealed class ActivatorProvider
    {
        /// <summary>
        /// The ref parameter writes through to the caller's variable, which afterwards equals
        /// Point.Empty, that is X = 0 and Y = 0.
        /// </summary>
        internal static void DisableReference(ref Point nextMessage)
        {
            nextMessage = default;
        }
    }

    internal sealed class ActivatorContext
    {
        /// <summary>
        /// Holds at most one XmlDocument reference at a time; each assignment replaces the previous
        /// reference.
        /// </summary>
        internal static XmlDocument nextMessage;
    }

    internal sealed class ActivatorResolver
    {
        internal static Type nextMessage;
    }

    internal sealed class ActivityContext
    {
        /// <summary>
        /// Returns a fresh array whose elements are all (0,0); a length of 0 gives an empty array
        /// and a negative length makes the runtime throw OverflowException.
        /// </summary>
        internal static Point[] DisableReference(int nextMessage)
        {
            return new Point[nextMessage];
        }
    }

    internal sealed class AssemblyAttribute
    {
        internal static FieldInfo[] nextMessage;
    }

    internal sealed class AssemblyCollection
    {
        /// <summary>
        /// Only the Mutex reference is stored; setting or clearing the field does not acquire,
        /// release or dispose the mutex.
        /// </summary>
        internal static System.Threading.Mutex nextMessage;
    }

    internal sealed class AssemblyDictionary
    {
        /// <summary>
        /// Every element starts at 0.0; for example DisableReference(3) returns {0.0, 0.0, 0.0}.
        /// </summary>
        internal static double[] DisableReference(int nextMessage)
        {
            return new double[nextMessage];
        }
    }

    internal sealed class AssistantHelper
    {
        /// <summary>
        /// Refers to the System.Drawing.Color struct type itself, not to any particular color
        /// value.
        /// </summary>
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(Color).TypeHandle;
        }
    }

    internal sealed class AssistantProvider
    {
        internal static System.Collections.Generic.List<string> nextMessage;
    }

    internal sealed class BitmapProvider
    {
        internal static RuntimeTypeHandle DisableReference()
        {
            // Returns the handle of the DBNull class; DBNull.Value is not touched.
            return typeof(DBNull).TypeHandle;
        }
    }

    internal sealed class BuilderConverter
    {
        internal static TimeZoneInfo nextMessage;
    }

    internal sealed class BuilderOptions
    {
        /// <summary>
        /// An enumerator kept in a static field carries one position that every reader of the field
        /// shares and advances.
        /// </summary>
        internal static System.Collections.Generic.IEnumerator<TeltaZo.RecordReader> nextMessage;
    }

    internal sealed class BuilderStack
    {
        /// <summary>
        /// Elements are default(Color), which is Color.Empty, so IsEmpty is true for each of them.
        /// </summary>
        internal static Color[] DisableReference(int nextMessage)
        {
            return new Color[nextMessage];
        }
    }

    internal sealed class BuilderTree
    {
        /// <summary>
        /// Overwrites the caller's enumerator with default, leaving a variable that is no longer
        /// tied to any List of HtmlElement.
        /// </summary>
        internal static void DisableReference(ref System.Collections.Generic.List<TeltaZo.HtmlElement>.Enumerator nextMessage)
        {
            nextMessage = default;
        }
    }

    internal sealed class BuilderType
    {
        /// <summary>
        /// Yields the handle of the TeltaZo.IDeepCopy interface type; no implementation is looked
        /// up.
        /// </summary>
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(TeltaZo.IDeepCopy).TypeHandle;
        }
    }

    internal sealed class ClientQueue
    {
        /// <summary>
        /// A default SpinWait has Count 0, so after the reset the next SpinOnce starts again from
        /// the shortest wait.
        /// </summary>
        internal static void DisableReference(ref System.Threading.SpinWait nextMessage)
        {
            nextMessage = default;
        }
    }

    internal sealed class ClientSite
    {
        internal static System.Reflection.FieldInfo nextMessage;
    }

    internal sealed class CommandLayout
    {
        /// <summary>
        /// Elements start at 0L; a negative length throws OverflowException rather than returning
        /// an empty array.
        /// </summary>
        internal static long[] DisableReference(int nextMessage)
        {
            return new long[nextMessage];
        }
    }

    internal sealed class ComponentTable
    {
        /// <summary>
        /// Elements start at 0m.
        /// </summary>
        internal static decimal[] DisableReference(int nextMessage)
        {
            return new decimal[nextMessage];
        }
    }

    internal sealed class ComponentAttribute
    {
        internal static object[] nextMessage;
    }

    internal sealed class ConditionQueue
    {
        /// <summary>
        /// Returns the handle of System.Int32.
        /// </summary>
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(int).TypeHandle;
        }
    }

    internal sealed class ConfigScope
    {
        /// <summary>
        /// This handle is for the array type double[], which differs from the handle of double
        /// returned by DockingPaneEventArgs.
        /// </summary>
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(double[]).TypeHandle;
        }
    }

    internal sealed class ConnectionConverter
    {
        /// <summary>
        /// Returns the handle of System.Byte, which is distinct from the byte[] handle returned by
        /// PaneInfo.
        /// </summary>
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(byte).TypeHandle;
        }
    }

    internal sealed class ConnectionFactory
    {
        internal static System.Collections.Generic.IEnumerator<System.Enum> nextMessage;
    }

    internal sealed class ConnectionOptions
    {
        internal static System.Reflection.MethodInfo nextMessage;
    }

    internal sealed class ContextLoader
    {
        internal static TeltaZo.TwoLong nextMessage;
    }

    internal sealed class ContextSerializer
    {
        /// <summary>
        /// Resets the caller's Dictionary&lt;string, Type&gt; enumerator to its default, detached
        /// from any dictionary.
        /// </summary>
        internal static void DisableReference(ref System.Collections.Generic.Dictionary<string, Type>.Enumerator nextMessage)
        {
            nextMessage = default;
        }
    }

    internal sealed class ContextSite
    {
        internal static System.Text.Encoding nextMessage;
    }

    internal sealed class ControlCollection
    {
        internal static System.Collections.Generic.IEnumerator<TeltaZo.HtmlElement> nextMessage;
    }

    internal sealed class DatabaseScope
    {
        internal static TeltaZo.TwoInteger nextMessage;
    }

    internal sealed class Deployment
    {
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(Rectangle).TypeHandle;
        }
    }

    internal sealed class DeploymentEditor
    {
        /// <summary>
        /// Replacing or clearing this reference does not dispose the Bitmap it held.
        /// </summary>
        internal static Bitmap nextMessage;
    }

    internal sealed class DeviceSet
    {
        /// <summary>
        /// Only the type handle of SqlConnection is produced; no connection object is created or
        /// opened.
        /// </summary>
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(System.Data.SqlClient.SqlConnection).TypeHandle;
        }
    }

    internal sealed class Dialog
    {
        /// <summary>
        /// Only the handle of EvlaBex.Elastic.DynamicExtensions is taken, and no instance of that
        /// type is made.
        /// </summary>
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(EvlaBex.Elastic.DynamicExtensions).TypeHandle;
        }
    }

    internal sealed class DialogInvoker
    {
        internal static byte[] nextMessage;
    }

    internal sealed class DirectoryProvider
    {
        /// <summary>
        /// Returns the handle of the TeltaZo.Angle type.
        /// </summary>
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(TeltaZo.Angle).TypeHandle;
        }
    }

    internal sealed class Disk
    {
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(float).TypeHandle;
        }
    }

    internal sealed class DiskDictionary
    {
        internal static string[] nextMessage;
    }

    internal sealed class DiskEditor
    {
        /// <summary>
        /// After the reset the caller's int? has HasValue false, which is null rather than 0.
        /// </summary>
        internal static void DisableReference(ref int? nextMessage)
        {
            nextMessage = default;
        }
    }

    internal sealed class DiskSet
    {
        /// <summary>
        /// Elements of a new string array are null, not empty strings.
        /// </summary>
        internal static string[] DisableReference(int nextMessage)
        {
            return new string[nextMessage];
        }
    }

    internal sealed class DiskTree
    {
        internal static System.Data.Common.DbCommand nextMessage;
    }

    internal sealed class DockingPaneEventArgs
    {
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(double).TypeHandle;
        }
    }

    internal sealed class DockingPaneLayout
    {
        /// <summary>
        /// The nullable is set to null (HasValue false), which is different from TimeSpan.Zero.
        /// </summary>
        internal static void DisableReference(ref TimeSpan? nextMessage)
        {
            nextMessage = default;
        }
    }

    internal sealed class DockingPaneSerializer
    {
        internal static System.Collections.Specialized.NameValueCollection nextMessage;
    }

    internal sealed class DockingPaneType
    {
        internal static System.Collections.Generic.IEnumerator<string> nextMessage;
    }

    internal sealed class DomainHelper
    {
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(System.Xml.Linq.XElement).TypeHandle;
        }
    }

    internal sealed class DriveDesigner
    {
        internal static bool[] DisableReference(int nextMessage)
        {
            // All elements start as false.
            return new bool[nextMessage];
        }
    }

    internal sealed class EditorCollection
    {
        internal static TeltaZo.INumericField nextMessage;
    }

    internal sealed class EditorInvoker
    {
        internal static XmlAttribute nextMessage;
    }

    internal sealed class EmulatorConverter
    {
        /// <summary>
        /// Replacing this reference does not close or dispose the FileStream it held.
        /// </summary>
        internal static System.IO.FileStream nextMessage;
    }

    internal sealed class EmulatorEditor
    {
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(decimal).TypeHandle;
        }
    }

    internal sealed class EmulatorScope
    {
        /// <summary>
        /// Every slot of the returned array is null until filled.
        /// </summary>
        internal static object[] DisableReference(int nextMessage)
        {
            return new object[nextMessage];
        }
    }

    internal sealed class EmulatorService
    {
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(long).TypeHandle;
        }
    }

    internal sealed class EmulatorTree
    {
        /// <summary>
        /// For the non-nullable TimeSpan the default is TimeSpan.Zero, unlike the nullable reset in
        /// DockingPaneLayout.
        /// </summary>
        internal static void DisableReference(ref TimeSpan nextMessage)
        {
            nextMessage = default;
        }
    }

    internal sealed class FileService
    {
        /// <summary>
        /// Handle of the non-generic System.Collections.IDictionary interface.
        /// </summary>
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(System.Collections.IDictionary).TypeHandle;
        }
    }

    internal sealed class FileToken
    {
        /// <summary>
        /// Handle of the open generic definition IList&lt;&gt;; a concrete type needs
        /// MakeGenericType with a type argument first.
        /// </summary>
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(System.Collections.Generic.IList<>).TypeHandle;
        }
    }

    internal sealed class FileType
    {
        internal static System.Drawing.Brush nextMessage;
    }

    internal sealed class FormManager
    {
        internal static TeltaZo.SerializeAttribute nextMessage;
    }

    internal sealed class FormService
    {
        internal static int[] DisableReference(int nextMessage)
        {
            return new int[nextMessage];
        }
    }

    internal sealed class FunctionService
    {
        /// <summary>
        /// Sets the caller's variable to null, which differs from CancellationToken.None.
        /// </summary>
        internal static void DisableReference(ref System.Threading.CancellationToken? nextMessage)
        {
            nextMessage = default;
        }
    }

    internal sealed class GroupList
    {
        /// <summary>
        /// Elements start as '\0'.
        /// </summary>
        internal static char[] DisableReference(int nextMessage)
        {
            return new char[nextMessage];
        }
    }

    internal sealed class GroupManager
    {
        internal static string nextMessage;
    }

    internal sealed class GroupQueue
    {
        internal static System.Drawing.Image nextMessage;
    }

    internal sealed class GroupSettings
    {
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(Point).TypeHandle;
        }
    }

    internal sealed class IconHelper
    {
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(short).TypeHandle;
        }
    }

    internal sealed class IconInvoker
    {
        /// <summary>
        /// The caller's Rectangle becomes Rectangle.Empty, with X, Y, Width and Height all 0.
        /// </summary>
        internal static void DisableReference(ref Rectangle nextMessage)
        {
            nextMessage = default;
        }
    }

    internal sealed class ImageSettings
    {
        /// <summary>
        /// This is TeltaZo's own ISerializable interface, not
        /// System.Runtime.Serialization.ISerializable.
        /// </summary>
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(TeltaZo.ISerializable).TypeHandle;
        }
    }

    internal sealed class MemoryDictionary
    {
        /// <summary>
        /// Handle of the array type bool[], distinct from the bool handle returned by SymbolType.
        /// </summary>
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(bool[]).TypeHandle;
        }
    }

    internal sealed class MemoryInvoker
    {
        /// <summary>
        /// The caller's char? becomes null, not '\0'.
        /// </summary>
        internal static void DisableReference(ref char? nextMessage)
        {
            nextMessage = default;
        }
    }

    internal sealed class Menu
    {
        internal static TeltaZo.Transaction nextMessage;
    }

    internal sealed class MenuScope
    {
        internal static TeltaZo.RecordReader nextMessage;
    }

    internal sealed class MenuSet
    {
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(TimeSpan).TypeHandle;
        }
    }

    internal sealed class MenuStream
    {
        /// <summary>
        /// Handle of DynamicJsonArray from System.Web.Helpers.
        /// </summary>
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(System.Web.Helpers.DynamicJsonArray).TypeHandle;
        }
    }

    internal sealed class NetworkDictionary
    {
        internal static object nextMessage;
    }

    internal sealed class NetworkSet
    {
        internal static System.Reflection.PropertyInfo nextMessage;
    }

    internal sealed class NetworkSettings
    {
        /// <summary>
        /// Handle of DynamicJsonObject from System.Web.Helpers.
        /// </summary>
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(System.Web.Helpers.DynamicJsonObject).TypeHandle;
        }
    }

    internal sealed class NodeLayout
    {
        /// <summary>
        /// Delegate field that is null until assigned, so invoking it needs a null check such as
        /// ?.Invoke.
        /// </summary>
        internal static System.Action<TeltaZo.BeforePopulateArg> nextMessage;
    }

    internal sealed class NodeQueue
    {
        internal static System.Action nextMessage;
    }

    internal sealed class Options
    {
        internal static XmlWriter nextMessage;
    }

    internal sealed class OptionsFactory
    {
        /// <summary>
        /// Resets a Dictionary&lt;string, object&gt; enumerator in the caller's variable to
        /// default.
        /// </summary>
        internal static void DisableReference(ref System.Collections.Generic.Dictionary<string, object>.Enumerator nextMessage)
        {
            nextMessage = default;
        }
    }

    /// <summary>
    /// Unlike the static methods of the same name in this file, DisableReference here is an
    /// instance member that each implementer must supply.
    /// </summary>
    internal interface OptionsStack
    {
        void DisableReference();
    }

    internal sealed class OptionsScope
    {
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(object).TypeHandle;
        }
    }

    internal sealed class OptionsSite
    {
        /// <summary>
        /// Returns the handle of the TeltaZo.ISerializableAsValue interface.
        /// </summary>
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(TeltaZo.ISerializableAsValue).TypeHandle;
        }
    }

    internal sealed class Outline
    {
        internal static System.Collections.Generic.Dictionary<string, object> nextMessage;
    }

    internal sealed class OutlineFactory
    {
        /// <summary>
        /// Returns the handle of the DateTime struct.
        /// </summary>
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(DateTime).TypeHandle;
        }
    }

    internal sealed class OutlineSet
    {
        internal static System.Collections.Generic.Dictionary<string, string> nextMessage;
    }

    internal sealed class PageConverter
    {
        internal static void DisableReference(ref System.Collections.Generic.List<IDisposable>.Enumerator nextMessage)
        {
            nextMessage = default;
        }
    }

    internal sealed class PaneInfo
    {
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(byte[]).TypeHandle;
        }
    }

    internal sealed class PaneInvoker
    {
        internal static TeltaZo.RecordInterface nextMessage;
    }

    internal sealed class PaneTree
    {
        /// <summary>
        /// The caller's decimal becomes 0m.
        /// </summary>
        internal static void DisableReference(ref decimal nextMessage)
        {
            nextMessage = default;
        }
    }

    internal sealed class PartitionFactory
    {
        internal static System.Data.SqlClient.SqlConnection nextMessage;
    }

    internal sealed class PartitionTree
    {
        /// <summary>
        /// Elements start at 0; DisableReference(0) returns an empty byte array.
        /// </summary>
        internal static byte[] DisableReference(int nextMessage)
        {
            return new byte[nextMessage];
        }
    }

    internal sealed class PathLoader
    {
        internal static System.Collections.IEnumerator nextMessage;
    }

    internal sealed class PathManager
    {
        internal static System.Collections.Generic.IEnumerator<MemberInfo> nextMessage;
    }

    internal sealed class PcitureList
    {
        internal static System.Security.Cryptography.SymmetricAlgorithm nextMessage;
    }

    internal sealed class PcitureSettings
    {
        /// <summary>
        /// Resets a List&lt;Type&gt; enumerator held by the caller to default.
        /// </summary>
        internal static void DisableReference(ref System.Collections.Generic.List<Type>.Enumerator nextMessage)
        {
            nextMessage = default;
        }
    }

    internal sealed class ProjectManager
    {
        internal static MemberInfo nextMessage;
    }

    internal sealed class ProjectResolver
    {
        internal static TeltaZo.AutoExpiringObject nextMessage;
    }

    internal sealed class ProjectService
    {
        /// <summary>
        /// Resets the caller's StubOptions: type and member become null, and ignoreCase
        /// becomes false.
        /// </summary>
        internal static void DisableReference(ref StubOptions nextMessage)
        {
            nextMessage = default;
        }
    }

    internal sealed class ProjectType
    {
        /// <summary>
        /// Only the outer array is allocated; each of its rows is null and must be given its own
        /// float[] before it can be indexed.
        /// </summary>
        internal static float[][] DisableReference(int nextMessage)
        {
            return new float[nextMessage][];
        }
    }

    internal sealed class QueueInfo
    {
        internal static System.IO.StreamWriter nextMessage;
    }

    internal sealed class QueueSite
    {
        internal static System.Data.Common.DbConnection nextMessage;
    }

    internal sealed class QueueToken
    {
        internal static NodeService nextMessage;
    }

    internal sealed class ReferenceConverter
    {
        /// <summary>
        /// Keys are compared with the default string comparer, which is ordinal and case-sensitive.
        /// </summary>
        internal static System.Collections.Generic.Dictionary<string, System.Reflection.Assembly> nextMessage;
    }

    internal sealed class ReferenceHelper
    {
        /// <summary>
        /// Resets an enumerator over the keys of a Dictionary&lt;Type, string&gt; to default.
        /// </summary>
        internal static void DisableReference(
            ref System.Collections.Generic.Dictionary<Type, string>.KeyCollection.Enumerator nextMessage)
        {
            nextMessage = default;
        }
    }

    internal sealed class ReferenceService
    {
        /// <summary>
        /// Every element starts as DateTime.MinValue.
        /// </summary>
        internal static DateTime[] DisableReference(int nextMessage)
        {
            return new DateTime[nextMessage];
        }
    }

    internal sealed class ReferenceStack
    {
        internal static TeltaZo.HtmlElement nextMessage;
    }

    internal sealed class ResourceCollection
    {
        /// <summary>
        /// Returns the handle of System.String.
        /// </summary>
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(string).TypeHandle;
        }
    }

    internal sealed class ResourceSet
    {
        internal static System.IO.BinaryWriter nextMessage;
    }

    internal sealed class SelectionConverter
    {
        internal static System.Reflection.ConstructorInfo nextMessage;
    }

    internal sealed class SelectionSite
    {
        internal static System.Dynamic.ExpandoObject nextMessage;
    }

    internal sealed class SolutionAttribute
    {
        /// <summary>
        /// Returns the handle of MarshalByRefObject.
        /// </summary>
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(MarshalByRefObject).TypeHandle;
        }
    }

    internal sealed class SolutionScope
    {
        /// <summary>
        /// Handle of TeltaZo.ParamAttribute; TemplateContext returns the separate ParamsAttribute
        /// type.
        /// </summary>
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(TeltaZo.ParamAttribute).TypeHandle;
        }
    }

    internal sealed class SolutionSet
    {
        internal static System.Reflection.Assembly nextMessage;
    }

    internal sealed class StoreFactory
    {
        internal static XmlNode nextMessage;
    }

    internal sealed class StubSite
    {
        /// <summary>
        /// The caller's bool? becomes null, which is neither true nor false.
        /// </summary>
        internal static void DisableReference(ref bool? nextMessage)
        {
            nextMessage = default;
        }
    }

    /// <summary>
    /// A mutable struct with public fields, so each copy is independent; this is why ProjectService
    /// takes it by ref to reset the caller's own instance.
    /// </summary>
    internal struct StubOptions
    {
        public Type type;
        public string member;
        public bool ignoreCase;
    }

    internal sealed class StubResolver
    {
        internal static System.Func<long, bool> nextMessage;
    }

    internal sealed class SymbolProvider
    {
        /// <summary>
        /// Handle of the open generic definition Nullable&lt;&gt;, not of any closed nullable type
        /// such as int?.
        /// </summary>
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(Nullable<>).TypeHandle;
        }
    }

    internal sealed class SymbolStream
    {
        /// <summary>
        /// Every slot is null until a Type is stored in it.
        /// </summary>
        internal static Type[] DisableReference(int nextMessage)
        {
            return new Type[nextMessage];
        }
    }

    internal sealed class SymbolType
    {
        /// <summary>
        /// Returns the handle of System.Boolean.
        /// </summary>
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(bool).TypeHandle;
        }
    }

    internal sealed class TemplateDesigner
    {
        internal static System.Data.Common.DbCommandBuilder nextMessage;
    }

    internal sealed class TemplateContext
    {
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(TeltaZo.ParamsAttribute).TypeHandle;
        }
    }

    internal sealed class TextFileInvoker
    {
        internal static Type[] nextMessage;
    }

    internal sealed class ToolbarInvoker
    {
        /// <summary>
        /// Handle of the non-generic IList, distinct from the IList&lt;&gt; definition returned by
        /// FileToken.
        /// </summary>
        internal static RuntimeTypeHandle DisableReference()
        {
            return typeof(System.Collections.IList).TypeHandle;
        }
    }

    internal sealed class ToolboxContext
    {
        /// <summary>
        /// Uses Type equality, so adding the same Type twice keeps a single entry.
        /// </summary>
        internal static System.Collections.Generic.HashSet<Type> nextMessage;
    }

    internal sealed class TreeNodeEditor
    {
        internal static System.Drawing.Pen nextMessage;
    }

    internal sealed class Vector
    {
        internal static System.Data.Common.DbTransaction nextMessage;
    }

    internal sealed class VectorDictionary
    {
        /// <summary>
        /// Elements start at 0f.
        /// </summary>
        internal static float[] DisableReference(int nextMessage)
        {
            return new float[nextMessage];
        }
    }

    internal sealed class VectorEditor
    {
        internal static IconCollection nextMessage;
    }

    internal sealed class VectorSettings
    {
        internal static System.Reflection.ParameterModifier[] nextMessage;
    }

    internal sealed class VectorStream
    {
        internal static System.Net.IWebProxy nextMessage;
    }

    internal sealed class VectorTree
    {
        internal static System.Data.DataTable nextMessage;
    }

    internal sealed class ViewQueue
    {
        /// <summary>
        /// The caller's DateTime becomes DateTime.MinValue with Kind Unspecified.
        /// </summary>
        internal static void DisableReference(ref DateTime nextMessage)
        {
            nextMessage = default;
        }
    }

    internal sealed class WindowDesigner
    {
        /// <summary>
        /// Replacing this reference does not dispose the MemoryStream it held.
        /// </summary>
        internal static System.IO.MemoryStream nextMessage;
    }

    internal sealed class WindowSerializer
    {
        /// <summary>
        /// Resets an enumerator over a list of the nested SerializeBinaryReader.ActivatorSerializer
        /// type.
        /// </summary>
        internal static void DisableReference(ref System.Collections.Generic.List<TeltaZo.SerializeBinaryReader.ActivatorSerializer>.Enumerator
            nextMessage)
        {
            nextMessage = default;
        }
    }
}
