/*
 * Extension and helper methods for DevExpress WinForms controls, covering layout persistence,
 * filter conversion and painting. DockManager and PropertyGridControl layouts are saved as layout
 * text run through Compress. They are restored by running a string through Decompress and feeding
 * it back from a MemoryStream. A separate path restores a DockManager from an XML file and rolls
 * back to the current layout when the library reports an upgrade. FilterToWhere turns a
 * CriteriaOperator tree into text by dispatching on the node type to a private ToWhere overload,
 * which calls FilterToWhere again for each child node. Shared static state is the pair layoutLock
 * and layoutUpgraded, used together by RestoreLayoutFromXmlOrReset.
 */
using System;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraVerticalGrid;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.Drawing;
using System.IO;
using System.Globalization;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Data.Filtering;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars;

namespace TeltaZo
{
    public static partial class DevExpressUti
    {
        #region Serializzazione del DOCKING

        /// <summary>
        /// Lock object that serializes RestoreLayoutFromXmlOrReset calls, because each of them
        /// resets, sets and reads the single static layoutUpgraded flag.
        /// </summary>
        private static object layoutLock = new object();

        private sealed partial class DockManagerHolder
        {
            /// <summary>
            /// The DockManager the setter restores; the holder instance supplies the
            /// OnBeforeLoadLayout handler attached to its BeforeLoadLayout event.
            /// </summary>
            public DockManager dockManager;
        }

        /// <summary>
        /// Returns the current dock layout as a string. The manager writes its layout into a
        /// MemoryStream, the stream is rewound and read back as text, and that text is passed
        /// through Compress.
        /// </summary>
        public static string Config(this DockManager bv)
        {
            MemoryStream stream = new MemoryStream();
            try
            {
                // The rewind is required because SaveLayoutToStream leaves the position at the
                // end, where ReadToEnd would return an empty string. Disposing the reader also
                // disposes the stream, so the outer finally disposes it a second time, which
                // MemoryStream allows.
                bv.SaveLayoutToStream(stream); stream.Position = 0; StreamReader reader = new StreamReader(stream); try { return reader.ReadToEnd().Compress(); } finally { if (reader != null) { reader.Dispose(); } }
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }
        /// <summary>
        /// Restores a dock layout from a string of the kind the getter returns: the value goes
        /// through Decompress, is written into a MemoryStream and is read by
        /// RestoreLayoutFromStream. Nothing is restored when value.IsNull() is true.
        /// </summary>
        public static void Config(this DockManager bv, string value)
        {
            DockManagerHolder holder = new DockManagerHolder();
            holder.dockManager = bv;
            if (value.IsNull()) return;
            // Failures in Decompress, in writing or in restoring are caught and ignored by the
            // nested catch blocks, so the method always returns normally.
            try
            {
                MemoryStream stream = new MemoryStream();
                try
                {
                    StreamWriter writer = new StreamWriter(stream); 
                    try
                    {
                        // Flush pushes the writer's buffered text into the stream, and the rewind
                        // lets RestoreLayoutFromStream read it from the start; without either the
                        // restore would see no data.
                        writer.Write(value.Decompress()); writer.Flush(); stream.Position = 0; 
                        try
                        {
                            // Keeps the panels' current captions instead of taking the ones stored
                            // in the layout.
                            holder.dockManager.SerializationOptions.RestoreDockPanelsText = false;
                            // The handler is attached before the restore so it is in place when
                            // BeforeLoadLayout is raised during RestoreLayoutFromStream.
                            holder.dockManager.BeforeLoadLayout += new LayoutAllowEventHandler(holder.OnBeforeLoadLayout);
                            holder.dockManager.RestoreLayoutFromStream(stream); 
                        }
                        catch { }
                    }
                    finally
                    {
                        if (writer != null)
                        {
                            writer.Dispose();
                        }
                    }
                }
                finally
                {
                    if (stream != null)
                    {
                        stream.Dispose();
                    }
                }
            }
            catch { }
        }
        #endregion

        #region Serializzazione XtraPropertyGrid

        private sealed partial class PropertyGridHolder
        {
            /// <summary>
            /// The PropertyGridControl the setter restores; the holder supplies the
            /// OnBeforeLoadLayout handler.
            /// </summary>
            public PropertyGridControl propertyGrid;
        }

        /// <summary>
        /// Same save path as the DockManager getter: layout into a MemoryStream, rewind, read as
        /// text, then Compress.
        /// </summary>
        public static string Config(this PropertyGridControl bv)
        {
            MemoryStream stream = new MemoryStream();
            try
            {
                bv.SaveLayoutToStream(stream); stream.Position = 0; StreamReader reader = new StreamReader(stream); try { return reader.ReadToEnd().Compress(); } finally { if (reader != null) { reader.Dispose(); } }
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }
        /// <summary>
        /// Mirror of the DockManager setter for a PropertyGridControl, without the panel caption
        /// option; it returns early when value.IsNull() is true and ignores any exception.
        /// </summary>
        public static void Config(this PropertyGridControl bv, string value)
        {
            PropertyGridHolder holder = new PropertyGridHolder();
            holder.propertyGrid = bv;
            if (value.IsNull()) return;
            try
            {
                MemoryStream stream = new MemoryStream();
                try
                {
                    StreamWriter writer = new StreamWriter(stream); 
                    try
                    {
                        // Flush and rewind are needed for the same reason as in the DockManager
                        // setter.
                        writer.Write(value.Decompress()); writer.Flush(); stream.Position = 0; 
                        try
                        {
                            holder.propertyGrid.BeforeLoadLayout += new LayoutAllowEventHandler(holder.OnBeforeLoadLayout);
                            holder.propertyGrid.RestoreLayoutFromStream(stream); 
                        }
                        catch { }
                    }
                    finally
                    {
                        if (writer != null)
                        {
                            writer.Dispose();
                        }
                    }
                }
                finally
                {
                    if (stream != null)
                    {
                        stream.Dispose();
                    }
                }
            }
            catch { }
        }
        #endregion

        #region TOOL

        /// <summary>
        /// Toglie le localizzazioni della 'DevExpress.XtraBars.Ribbon.RibbonControl'.
        /// </summary>
        /// <param name="ribbon">Oggetto da gestire.</param>
        public static void Delocalize(this DevExpress.XtraBars.Ribbon.RibbonControl ribbon)
        {
            // Walks the ribbon, then each page, each group of each page and each item link of each
            // group. The ribbon, pages and groups use RestoreCaption(false), while item links have
            // their text passed through the string Delocalize extension.
            ribbon.RestoreCaption(false);
            
            foreach (RibbonPage eachRibbonPage in ribbon.Pages)
            {
                eachRibbonPage.RestoreCaption(false);
                foreach (RibbonPageGroup eachRibbonPageGroup in eachRibbonPage.Groups)
                {
                    eachRibbonPageGroup.RestoreCaption(false);
                    foreach (BarItemLink eachItemLink in eachRibbonPageGroup.ItemLinks)
                    {
                        eachItemLink.Caption = eachItemLink.Caption.Delocalize(false, true, string.Empty);
                        // Both the link's Caption and the Caption of the item it refers to are
                        // rewritten.
                        eachItemLink.Item.Caption = eachItemLink.Item.Caption.Delocalize(false, true, string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Rimuove il testo di errore dagli editor contenuti.
        /// </summary>
        /// <param name="Parent">Contenitore/Parent dei controlli di cui valutare gli oggetti contenuti.</param>
        public static void ClearErrors(Control Parent)
        {
            // The editors handled are whatever ControlUti.GetControlsOfType returns for Parent;
            // setting an empty ErrorText on each removes its error indicator.
            var listOfBaseEdit = ControlUti.GetControlsOfType<BaseEdit>(Parent);
            foreach (var iEachControl in listOfBaseEdit)
            {
                iEachControl.ErrorText = string.Empty;
            }
        }


        #endregion

        #region Converter

        #region toString

        /// <summary>
        /// Date literal: the value is formatted with a format string taken from the EmulatorFactory
        /// table, using the current thread culture, and placed between two further fragments from
        /// the same table.
        /// </summary>
        private static string ToWhere(DateTime value)
        {
            return string.Concat(BaseLibNet2020.EmulatorFactory.GetString(1185), value.ToString(BaseLibNet2020.EmulatorFactory.GetString(1222)), BaseLibNet2020.EmulatorFactory.GetString(1265));
        }

        /// <summary>
        /// Emits the opening fragment, the left operand, the operator fragment, the right operand
        /// and the closing fragment, with both operands converted recursively through
        /// FilterToWhere. Example: for [A] = 5 the text is fragment 1278, the property text for A,
        /// the Equal fragment, 5, then fragment 1438.
        /// </summary>
        private static string ToWhere(BinaryOperator op)
        {
            string result = BaseLibNet2020.EmulatorFactory.GetString(1278) + FilterToWhere(op.LeftOperand);

            // Each supported operator maps to one fragment; BitwiseAnd and BitwiseOr share their
            // fragments with the And and Or group operators below, and Minus shares its fragment
            // with unary Minus.
            switch (op.OperatorType)
            {
                case BinaryOperatorType.BitwiseAnd: result += BaseLibNet2020.EmulatorFactory.GetString(1281); break;
                case BinaryOperatorType.BitwiseOr: result += BaseLibNet2020.EmulatorFactory.GetString(1292); break;
                case BinaryOperatorType.Equal: result += BaseLibNet2020.EmulatorFactory.GetString(1301); break;
                case BinaryOperatorType.Greater: result += BaseLibNet2020.EmulatorFactory.GetString(1304); break;
                case BinaryOperatorType.GreaterOrEqual: result += BaseLibNet2020.EmulatorFactory.GetString(1307); break;
                case BinaryOperatorType.Less: result += BaseLibNet2020.EmulatorFactory.GetString(1312); break;
                case BinaryOperatorType.LessOrEqual: result += BaseLibNet2020.EmulatorFactory.GetString(1315); break;
                case BinaryOperatorType.Divide: result += BaseLibNet2020.EmulatorFactory.GetString(6); break;
                case BinaryOperatorType.Minus: result += BaseLibNet2020.EmulatorFactory.GetString(1320); break;
                case BinaryOperatorType.Multiply: result += BaseLibNet2020.EmulatorFactory.GetString(1323); break;
                case BinaryOperatorType.NotEqual: result += BaseLibNet2020.EmulatorFactory.GetString(1326); break;
                case BinaryOperatorType.Plus: result += BaseLibNet2020.EmulatorFactory.GetString(1331); break;

                // Any other operator type, such as Modulo, is rejected with an ArgumentException
                // that names the type.
                default:
                    throw new ArgumentException(string.Concat(BaseLibNet2020.EmulatorFactory.GetString(1334), op.OperatorType.ToString(), BaseLibNet2020.EmulatorFactory.GetString(1399)));
            }

            result += FilterToWhere(op.RightOperand) + BaseLibNet2020.EmulatorFactory.GetString(1438);

            return result;
        }

        /// <summary>
        /// Wraps the unary expression in the same opening and closing fragments as binary ones.
        /// IsNull places its fragment after the operand, while Minus, Not and Plus place theirs
        /// before it.
        /// </summary>
        private static string ToWhere(UnaryOperator op)
        {
            string result = BaseLibNet2020.EmulatorFactory.GetString(1278);

            switch (op.OperatorType)
            {
                case UnaryOperatorType.IsNull: result += string.Concat(FilterToWhere(op.Operand), BaseLibNet2020.EmulatorFactory.GetString(1441)); break;
                case UnaryOperatorType.Minus: result += string.Concat(BaseLibNet2020.EmulatorFactory.GetString(1320), FilterToWhere(op.Operand)); break;
                case UnaryOperatorType.Not: result += string.Concat(BaseLibNet2020.EmulatorFactory.GetString(1458), FilterToWhere(op.Operand)); break;
                case UnaryOperatorType.Plus: result += string.Concat(BaseLibNet2020.EmulatorFactory.GetString(1469), FilterToWhere(op.Operand)); break;

                // BitwiseNot and any other unary type throw ArgumentException.
                default:
                    throw new ArgumentException(string.Concat(BaseLibNet2020.EmulatorFactory.GetString(1334), op.OperatorType.ToString(), BaseLibNet2020.EmulatorFactory.GetString(1476)));
            }

            result += BaseLibNet2020.EmulatorFactory.GetString(1438);

            return result;
        }

        /// <summary>
        /// A property reference becomes its PropertyName, inserted as it stands, between two fixed
        /// fragments.
        /// </summary>
        private static string ToWhere(OperandProperty op)
        {
            return string.Concat(BaseLibNet2020.EmulatorFactory.GetString(1513), op.PropertyName, BaseLibNet2020.EmulatorFactory.GetString(1516));
        }

        /// <summary>
        /// Joins the operands of an And or Or group. The opening fragment goes before the first
        /// operand and the And or Or fragment between later ones, and the closing fragment ends the
        /// group; a group with no operands yields the closing fragment alone.
        /// </summary>
        private static string ToWhere(GroupOperator op)
        {
            string result = string.Empty;

            string breakCommand;

            switch (op.OperatorType)
            {
                case GroupOperatorType.And: breakCommand = BaseLibNet2020.EmulatorFactory.GetString(1281); break;
                case GroupOperatorType.Or: breakCommand = BaseLibNet2020.EmulatorFactory.GetString(1292); break;

                default:
                    throw new ArgumentException(string.Concat(BaseLibNet2020.EmulatorFactory.GetString(1334), op.OperatorType.ToString(), BaseLibNet2020.EmulatorFactory.GetString(1519)));
            }

            foreach (CriteriaOperator criteria in op.Operands)
            {
                // The first iteration is recognized by result still being empty, since nothing is
                // appended before the loop.
                result += string.IsNullOrEmpty(result) ? BaseLibNet2020.EmulatorFactory.GetString(1278) : breakCommand;

                result += FilterToWhere(criteria);
            }

            result += BaseLibNet2020.EmulatorFactory.GetString(1438);

            return result;
        }

        /// <summary>
        /// Renders a literal according to its exact runtime type. Types are compared with ==, so
        /// other numeric types such as long, float or short, as well as enums and Guid, fall
        /// through to the ArgumentException; a null Value throws NullReferenceException at the
        /// first GetType call.
        /// </summary>
        private static string ToWhere(OperandValue op)
        {
            string result;

            if (op.Value.GetType() == typeof(int) || op.Value.GetType() == typeof(decimal) || op.Value.GetType() == typeof(double))
            {
                // Convert.ToString uses the invariant culture, so the decimal separator of double
                // and decimal values does not follow the thread culture.
                result = Convert.ToString(op.Value, CultureInfo.InvariantCulture);
            }
            else if (op.Value.GetType() == typeof(string))
            {
                // Strings are wrapped in fragment 1556 at both ends, after every occurrence of
                // that fragment inside the value has been replaced by fragment 1559.
                result = string.Concat(BaseLibNet2020.EmulatorFactory.GetString(1556), Convert.ToString(op.Value).Replace(BaseLibNet2020.EmulatorFactory.GetString(1556), BaseLibNet2020.EmulatorFactory.GetString(1559)), BaseLibNet2020.EmulatorFactory.GetString(1556));
            }
            else if (op.Value.GetType() == typeof(bool))
            {
                // true maps to fragment 1567 and false to fragment 1564.
                result = (bool)op.Value ? BaseLibNet2020.EmulatorFactory.GetString(1567) : BaseLibNet2020.EmulatorFactory.GetString(1564);
            }
            else if (op.Value.GetType() == typeof(DateTime))
            {
                result = ToWhere((DateTime)op.Value);
            }
            else
            {
                throw new ArgumentException(string.Concat(BaseLibNet2020.EmulatorFactory.GetString(1570), op.Value.GetType().ToString(), BaseLibNet2020.EmulatorFactory.GetString(1645)));
            }

            return result;
        }

        /// <summary>
        /// Converts the few supported function operators. IsNull converts only Operands[0], while
        /// the date functions ignore the operands and emit a date literal computed from
        /// DateTime.Today through ToWhere(DateTime).
        /// </summary>
        private static string ToWhere(FunctionOperator op)
        {
            string result;

            switch (op.OperatorType)
            {
                case FunctionOperatorType.IsNull:
                    result = FilterToWhere(op.Operands[0]) + BaseLibNet2020.EmulatorFactory.GetString(1441);
                    break;
                case FunctionOperatorType.LocalDateTimeDayAfterTomorrow:
                    result = ToWhere(DateTime.Today.AddDays(2));
                    break;
                case FunctionOperatorType.LocalDateTimeThisWeek:
                    // DayOfWeek counts Sunday as 0, so this goes back to the Sunday starting the
                    // current week; on a Wednesday (3) it moves back 3 days.
                    result = ToWhere(DateTime.Today.AddDays(0 - (int)DateTime.Today.DayOfWeek));
                    break;
                case FunctionOperatorType.LocalDateTimeNextMonth:
                    // First day of next month. Example: on 15 March, minus 14 days gives 1 March,
                    // then AddMonths(1) gives 1 April.
                    result = ToWhere(DateTime.Today.AddDays(-(DateTime.Today.Day - 1)).AddMonths(1));
                    break;
                case FunctionOperatorType.LocalDateTimeNextWeek:
                    // Lands on the Sunday after the current week: on a Friday (5) it adds 2 days,
                    // and on a Sunday (0) it adds a full 7.
                    result = ToWhere(DateTime.Today.AddDays(7 - (int)DateTime.Today.DayOfWeek));
                    break;
                case FunctionOperatorType.LocalDateTimeNextYear:
                    // Going back DayOfYear - 1 days lands on 1 January of this year, and
                    // adding one year gives 1 January of next year.
                    result = ToWhere(DateTime.Today.AddDays(1 - DateTime.Today.DayOfYear).AddYears(1));
                    break;
                // Any other function type, for example LocalDateTimeToday, is rejected with an
                // ArgumentException.
                default:
                    throw new ArgumentException(string.Concat(BaseLibNet2020.EmulatorFactory.GetString(1570), op.OperatorType.ToString(), BaseLibNet2020.EmulatorFactory.GetString(1680)));
            }

            return result;
        }

        /// <summary>
        /// Entry point of the conversion. It checks the node type and calls the matching ToWhere
        /// overload, which calls back here for child nodes, so the text is built depth first. A
        /// null criteria returns null. The is checks also match derived types, and any other node
        /// type, such as InOperator or BetweenOperator, throws ArgumentException.
        /// </summary>
        public static string FilterToWhere(CriteriaOperator FilterCriteria)
        {
            if (ReferenceEquals(FilterCriteria, null)) return null;
            string result = string.Empty;
            if (FilterCriteria is BinaryOperator)
                result = ToWhere((BinaryOperator)FilterCriteria);
            else if (FilterCriteria is GroupOperator)
                result = ToWhere((GroupOperator)FilterCriteria);
            else if (FilterCriteria is UnaryOperator)
                result = ToWhere((UnaryOperator)FilterCriteria);
            else if (FilterCriteria is OperandValue)
                result = ToWhere((OperandValue)FilterCriteria);
            else if (FilterCriteria is FunctionOperator)
                result = ToWhere((FunctionOperator)FilterCriteria);
            else if (FilterCriteria is OperandProperty)
                result = ToWhere((OperandProperty)FilterCriteria);
            else
                throw new ArgumentException(string.Concat(BaseLibNet2020.EmulatorFactory.GetString(1723), FilterCriteria.GetType().ToString(), BaseLibNet2020.EmulatorFactory.GetString(1556)));

            return result;
        }

        #endregion

        #endregion

        /// <summary>
        /// Paints a skin element into rectangle and, when text is given, draws the text over it in
        /// the skin's foreground color. It returns without drawing when skinElement is null, and
        /// any exception inside is caught and ignored.
        /// </summary>
        public static void FillGroup(SkinElement skinElement, Font font, string text, Rectangle rectangle, StringAlignment alignment, Padding padding, PaintEventArgs e)
        {          
            if (skinElement == null) return;

            try
            {
                Skin skinGroup = skinElement.Skin;
                Rectangle bounds = rectangle;
                // The element info starts at the origin with the target size;
                // CalcBoundsByClientRectangle then computes its bounds from the client rectangle
                // bounds.
                SkinElementInfo info = new SkinElementInfo(skinElement, new Rectangle(new Point(0, 0), new Size(bounds.Width, bounds.Height)));
                ObjectPainter.CalcBoundsByClientRectangle(e.Graphics, SkinElementPainter.Default, info, bounds);

                // The element is first drawn into an off-screen bitmap of the computed size and
                // then copied into bounds, where DrawImage with a destination rectangle scales it
                // to fit. A zero width or height makes the Bitmap constructor throw, and the outer
                // catch absorbs it.
                using (var transp = new Bitmap(info.Bounds.Width, info.Bounds.Height))
                {
                    using (var gTransp = Graphics.FromImage(transp))
                    {
                        using (var cache = new GraphicsCache(gTransp))
                        {
                            ObjectPainter.DrawObject(cache, SkinElementPainter.Default, info);
                        }
                    }
                    e.Graphics.DrawImage(transp, bounds);
                }

                if (!text.IsNull())
                {
                    using (StringFormat sf = new StringFormat())
                    {
                        sf.LineAlignment = StringAlignment.Center;
                        sf.Alignment = alignment;

                        // The text area is the rectangle shrunk by the padding: rectangle (10, 20,
                        // 200, 40) with padding 5 on every side becomes (15, 25, 190, 30).
                        Rectangle textBounds = new Rectangle(rectangle.X + padding.Left, rectangle.Y + padding.Top, rectangle.Width - padding.Horizontal, rectangle.Height - padding.Vertical);

                        // The color comes from the element. When it is empty, the common skin of
                        // the active look and feel supplies a named color, and a system color is
                        // translated through the element's skin.
                        Color colorText = skinElement.Color.GetForeColor();
                        if (colorText.IsEmpty)
                            colorText = CommonSkins.GetSkin(UserLookAndFeel.Default.ActiveLookAndFeel).Colors.GetColor(BaseLibNet2020.EmulatorFactory.GetString(1128));
                        if (colorText.IsSystemColor)
                            colorText = skinGroup.TranslateColor(skinElement.Color.GetForeColor());

                        e.Graphics.DrawString(text, font, new SolidBrush(colorText), textBounds, sf);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Converte un valore booleano nella visibilità di un elemento della barra.
        /// </summary>
        /// <param name="visible">Valore da convertire.</param>
        /// <returns>Restituitce un valore equivalente nell'altro formato.</returns>
        public static DevExpress.XtraBars.BarItemVisibility ToBarVisibility(this bool visible)
        {
            // true gives Always and false gives Never.
            return visible == true ? BarItemVisibility.Always : BarItemVisibility.Never;
        }

        /// <summary>
        /// Converte in una conversione di allineamento.
        /// </summary>
        /// <param name="align">Allineamento da convertire.</param>
        /// <returns>Restituitce un valore equivalente nell'altro formato.</returns>
        public static DevExpress.Utils.HorzAlignment ToHorzAlignment(this StringAlignment align)
        {
            // Near and Center map directly; Far and any other value map to Far.
            switch (align)
            {
                case StringAlignment.Near:
                    return DevExpress.Utils.HorzAlignment.Near;
                case StringAlignment.Center:
                    return DevExpress.Utils.HorzAlignment.Center;
                default:
                    return DevExpress.Utils.HorzAlignment.Far;
            }
        }

        /// <summary>
        /// Set by OnLayoutUpgrade while a restore runs and read afterwards. Because it is static,
        /// one flag serves every DockManager, which is why the restore holds layoutLock.
        /// </summary>
        private static bool layoutUpgraded = false;
        private static void OnLayoutUpgrade(object sender, LayoutUpgradeEventArgs e) => layoutUpgraded = true;

        /// <summary>
        /// Restores the DockManager layout from an XML file; if the saved layout needs an upgrade, the previous layout is restored.
        /// </summary>
        /// <param name="dockManager">DockManager</param>
        /// <param name="filename">XML file path</param>
        public static void RestoreLayoutFromXmlOrReset(this DockManager dockManager, string filename)
        {
            // Holding layoutLock keeps another call from resetting or setting layoutUpgraded
            // between the restore and the check.
            lock (layoutLock)
            {
                layoutUpgraded = false;
                // GetTempFileName creates an empty file with a unique name, which here holds the
                // layout as it is before the restore.
                string def = Path.GetTempFileName();
                // Any exception in saving, restoring or deleting is caught and ignored.
                try
                {
                    // Saving the current layout first makes the rollback possible: if the file's
                    // layout raises LayoutUpgrade, this snapshot is restored instead.
                    dockManager.SaveLayoutToXml(def);
                    dockManager.LayoutUpgrade += new DevExpress.Utils.LayoutUpgradeEventHandler(OnLayoutUpgrade);
                    dockManager.RestoreLayoutFromXml(filename);
                    // Removing a new delegate for the same static method detaches the handler
                    // added above, because delegates for the same method compare equal.
                    dockManager.LayoutUpgrade -= new DevExpress.Utils.LayoutUpgradeEventHandler(OnLayoutUpgrade);
                    if (layoutUpgraded)
                    {
                        dockManager.RestoreLayoutFromXml(def);
                    }
                    // The snapshot file is deleted once the restore, and any rollback, is done.
                    File.Delete(def);
                }
                catch { }
            }
        }
    }
}
