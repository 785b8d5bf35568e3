using System.Collections.Generic;
using UtilityLibrary.Tipi;
using System.Windows.Controls;
using System.Windows;
using ModelLibrary;
using EventLoggerAndDebug;


namespace WindowsHistra.IO
{
    /// <summary>
    /// The combo box import line
    /// </summary>
    public class ComboBoxImportLine : List<DxfLineEnum>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComboBoxImportLine"/> class.
        /// </summary>
        public ComboBoxImportLine()
        {
            // The order here is the order of the items in the Line combo box in each row.
            Add(DxfLineEnum.truss);
            Add(DxfLineEnum.beam);
            Add(DxfLineEnum.column);
            Add(DxfLineEnum.damper);
        }
    }

    /// <summary>
    /// The combo box import 3DFace/Polygon
    /// </summary>
    public class ComboBoxImporImport3DFacePolygon : List<Dxf3DFaceEnum>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComboBoxImporImport3DFacePolygon"/> class.
        /// </summary>
        public ComboBoxImporImport3DFacePolygon()
        {
            // The shell types must match UpdateGroups: masonryShell and tri3_3node_membrane need a
            // masonry material, membrane needs a fiber material, and plate_DKT is not checked.
            Add(Dxf3DFaceEnum.masonryShell);
            Add(Dxf3DFaceEnum.tri3_3node_membrane);
            Add(Dxf3DFaceEnum.membrane);
            Add(Dxf3DFaceEnum.plate_DKT);
            Add(Dxf3DFaceEnum.shell);
        }
    }

    /// <summary>
    /// The combo box import polyface mesh
    /// </summary>
    public class ComboBoxImporImportPolyfaceMesh : List<DxfPolyfaceMeshEnum>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComboBoxImporImportPolyfaceMesh"/> class.
        /// </summary>
        public ComboBoxImporImportPolyfaceMesh()
        {
            Add(DxfPolyfaceMeshEnum.flat);
            Add(DxfPolyfaceMeshEnum.ascending);
        }
    }

    /// <summary>
    /// Combo Box Materials
    /// </summary>
    public class ComboBoxMaterials : List<string>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComboBoxMaterials"/> class.
        /// </summary>
        public ComboBoxMaterials(Collections _collections)
        {
            // Only the names of templates in the Material purpose group are listed, so a cell can
            // hold only a name that GetTemplate can resolve.
            foreach (Objects.Template.TemplateBase templateBase in _collections.Templates.Values)
            {
                if (PurposeTypeManager.SamePurposeTypeGroup(templateBase.PurposeType, PurposeTypeEnum.Material))
                {
                    this.Add(templateBase.Name);
                }
            }
        }
    }

}
