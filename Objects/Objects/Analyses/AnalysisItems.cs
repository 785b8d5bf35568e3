using Microsoft.Xna.Framework;
using TeltaZo;
using UtilityLibrary.Tipi;

namespace Objects.Analyses
{
    /// <summary>
    /// How the direction of an analysis is given: simple axis, cartesian components, polar
    /// angles.
    /// </summary>
    public enum TypeDirectionAnalisys
    {
        Simple,
        Cart,
        Polar
    }

    /// <summary>
    /// What a construction stage does to its group: activates it, removes it, or changes the
    /// material of its objects.
    /// </summary>
    public enum StageOperationEnum
    {
        Activate,
        Deactivate,
        ChangeMaterial
    }

    /// <summary>
    /// Point of the model whose response is followed (capacity curves, control of the
    /// displacement): the element it lies on and its position.
    /// </summary>
    public class ModelPoint : Element
    {
        public ModelPoint()
        {
            TypeElem = ElementTypeEnum.ModelPoint;
        }

        [Serialize("Point")] public Vector3 Point { get; set; }
        [Serialize("ElementKey")] public int ElementKey { get; set; } = -1;
        [Serialize("ElementType")] public ElementTypeEnum ElementType { get; set; } = ElementTypeEnum.NotDefined;

        /// <summary>
        /// The element the point lies on, as text (type and key).
        /// </summary>
        public string GetElement()
        {
            return ElementType + " " + ElementKey;
        }
    }

    /// <summary>
    /// Mode of a modal pushover and whether it is used.
    /// </summary>
    public class PushModalSet
    {
        [Serialize("Mode")] public int Mode { get; set; }
        [Serialize("State")] public bool State { get; set; }
    }

    /// <summary>
    /// Capacity curve of a pushover (displacements, forces) and the reference force.
    /// </summary>
    public class PushOverData
    {
        public PushOverData(double[] displacements, double[] forces, double referenceForce)
        {
            Displacements = displacements;
            Forces = forces;
            ReferenceForce = referenceForce;
        }

        public double[] Displacements { get; }
        public double[] Forces { get; }
        public double ReferenceForce { get; }
        public int Count => Displacements.Length;
    }

    /// <summary>
    /// Phase of an analysis run by the external solver: load path, direction, control point,
    /// increment and steps.
    /// </summary>
    public class AdapticPhaseItem
    {
        [Serialize("Key")] public int Key { get; set; }
        [Serialize("ParentKey")] public int ParentKey { get; set; }
        [Serialize("Phase")] public AdapticPhaseTypeEnum Phase { get; set; }
        [Serialize("PhaseName")] public string PhaseName { get; set; } = "";
        [Serialize("Path")] public int Path { get; set; }
        [Serialize("PathName")] public string PathName { get; set; } = "";
        [Serialize("Direction")] public int Direction { get; set; }
        [Serialize("DirectionName")] public string DirectionName { get; set; } = "";
        [Serialize("ModelPointKey")] public int ModelPointKey { get; set; } = -1;
        [Serialize("ModelPointName")] public string ModelPointName { get; set; } = "";
        [Serialize("Increment")] public double Increment { get; set; }
        [Serialize("Steps")] public float Steps { get; set; }
    }

    /// <summary>
    /// Dynamic load of a time-history analysis: a load condition (or a load function alone)
    /// scaled by a time function.
    /// </summary>
    public class DynamicLoad
    {
        [Serialize("Key")] public int Key { get; set; }
        [Serialize("ParentKey")] public int ParentKey { get; set; }
        [Serialize("LoadConditionKey")] public int LoadConditionKey { get; set; } = -1;
        [Serialize("LoadConditionName")] public string LoadConditionName { get; set; } = "";
        [Serialize("LoadFunctionKey")] public int LoadFunctionKey { get; set; } = -1;
        [Serialize("LoadFunctionName")] public string LoadFunctionName { get; set; } = "";
        [Serialize("ScaleFactor")] public float ScaleFactor { get; set; } = 1;
    }

    /// <summary>
    /// Construction stage: at Time the operation on the objects of GroupKey1 (and GroupKey2,
    /// MaterialKey for changes of material).
    /// </summary>
    public class StageDefinition
    {
        [Serialize("Time")] public float Time { get; set; }
        [Serialize("GroupKey1")] public int GroupKey1 { get; set; } = -1;
        [Serialize("GroupKey2")] public int GroupKey2 { get; set; } = -1;
        [Serialize("MaterialKey")] public int MaterialKey { get; set; } = -1;
        [Serialize("Operation")] public StageOperationEnum Operation { get; set; }
        [Serialize("TypeObject")] public ElementTypeEnum TypeObject { get; set; }
    }
}
