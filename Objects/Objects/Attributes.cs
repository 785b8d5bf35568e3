using System;
using UtilityLibrary.Tipi;

namespace Objects
{
    /// <summary>
    /// Table of the results/model database that stores the property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class SavedToDbAttribute : Attribute
    {
        public string TableName { get; }

        public SavedToDbAttribute(string tableName)
        {
            TableName = tableName;
        }
    }

    /// <summary>
    /// Marks a list whose rows are stored with their position index.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class IndexDbAttribute : Attribute
    {
        public bool Indexed { get; }

        public IndexDbAttribute(bool indexed)
        {
            Indexed = indexed;
        }
    }

    /// <summary>
    /// Physical dimension of the value, used to convert it between unit systems.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class DimensionAttribute : Attribute
    {
        public DimensionalFigureEnum Dimension { get; }

        public DimensionAttribute(DimensionalFigureEnum dimension)
        {
            Dimension = dimension;
        }
    }

    /// <summary>
    /// Check applied to a value typed by the user.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class ValidationAttribute : Attribute
    {
        public ValidationTypeEnum Validation { get; }

        public ValidationAttribute(ValidationTypeEnum validation)
        {
            Validation = validation;
        }
    }
}
