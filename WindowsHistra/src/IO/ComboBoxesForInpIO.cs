/*
 * Builds fixed choice lists for import combo boxes, each a List subclass filled in its
 * constructor: handling options for lines, for 3D faces or polygons and for polyface meshes, plus
 * the names of material templates.
 */
using System.Collections.Generic;
using ModelLibrary;
using UtilityLibrary.Tipi;

namespace WindowsHistra.IO
{
    /// <summary>
    /// Entries appear in the order they are added, so the Add calls set the order the choices are
    /// offered in.
    /// </summary>
    public class ComboBoxInpImportLine : List<DxfLineEnum>
    {
        public ComboBoxInpImportLine()
        {
            this.Add(DxfLineEnum.External);
            this.Add(DxfLineEnum.CustomMaterial);
            this.Add(DxfLineEnum.CustomTruss);
            this.Add(DxfLineEnum.Ignore);
        }
    }
    public class ComboBoxInpImporImport3DFacePolygon : List<Dxf3DFaceEnum>
    {
        public ComboBoxInpImporImport3DFacePolygon()
        {
            this.Add(Dxf3DFaceEnum.CustomTriangles);
            this.Add(Dxf3DFaceEnum.CustomQuadriliterals);
            this.Add(Dxf3DFaceEnum.CustomPolygon);
            this.Add(Dxf3DFaceEnum.Ignore);
            this.Add(Dxf3DFaceEnum.CustomMaterial);
        }
    }
    public class ComboBoxInpImporImportPolyfaceMesh : List<DxfPolyfaceMeshEnum>
    {
        public ComboBoxInpImporImportPolyfaceMesh()
        {
            this.Add(DxfPolyfaceMeshEnum.CustomQuadriliterals);
            this.Add(DxfPolyfaceMeshEnum.Ignore);
        }
    }

    public class ComboBoxInpMaterials : List<string>
    {
        /// <summary>
        /// Walks every template in the collection and keeps the name of each one whose purpose type
        /// falls in the material group; names are added as they stand, so duplicates are kept, and
        /// the list is empty when no template qualifies.
        /// </summary>
        public ComboBoxInpMaterials(Collections _collections)
        {
            foreach (Objects.Template.TemplateBase _tempBase in _collections.Templates.Values)
            {
                if (PurposeTypeManager.SamePurposeTypeGroup(_tempBase.PurposeType, PurposeTypeEnum.Material))
                {
                    this.Add(_tempBase.Name);
                }
            }
        }
    }





}
