/*
 * Declares shared enums for TeltaZo, the small interfaces for field access, copying, change
 * notification, modification flags and default values, and two event delegate types; none of it
 * contains logic.
 */
using System;

namespace TeltaZo
{
    /// <summary>
    /// Adds a third state to true and false; the values follow declaration order (False 0, True 1,
    /// Default 2), so default(Bool) is False, not Default.
    /// </summary>
    public enum Bool
    {
        False,
        True,
        Default,
    }

    public enum FormatType
    {
        Xml,
        Json,
    }

    public enum EncryptionAlgorithm
    {
        DES,
        Rc2,
        Rijndael,
        TripleDes
    }

    /// <summary>
    /// None is first with value 0, so an unset Gender field reads as None.
    /// </summary>
    public enum Gender
    {
        None,
        Male,
        Female,
    }

    public enum HorizontalPosition
    {
        Left,
        Center,
        Right,
    }

    public interface IAfterCopy
    {
        void OnAfterCopy();
    }


    public interface IAfterLoadDb
    {
        void OnAfterLoad();
    }

    public interface IAssignable<T>
    {
        void Assign(T o);
    }

    public interface ICanSuspendChangeEvent
    {
        void SuspendChangedEvent();
        void ResumeChangedEvent();
    }

    public interface ICloneable<T>
    {
        T Clone();
    }

    public interface ICopyable<T>
    {
        T Copy();
    }

    public interface IFieldChangeEvent : IRWDataField
    {
        event EventHandler OnChange;
    }

    public interface IFieldChanged : IRWDataField
    {
        void Changed();
    }

    public interface IHasDefault
    {
        string FieldNameDefaultValue { get; set; }
        /// <summary>
        /// Write-only, so implementers accept a default value but the interface offers no way to
        /// read it back.
        /// </summary>
        object defaultFieldValue { set; }
    }

    public interface IHasError : IRWDataField
    {
        bool hasError { get; }
    }

    public interface IHasModified
    {
        bool modified { get; set; }
    }

    public interface INumericField
    {
        string unit { get; }
        int decimalsCount { get; }
    }

    public interface IOnFieldChanged
    {
        void OnChanged();
    }

    public interface IRDataField : IRField
    {
        string TableName { get; }
        string FieldName { get; }
    }

    public interface IRField
    {
        string ControlName { get; }
        Type FieldType { get; }
        /// <summary>
        /// Set-only, so this interface gives no way to read the stored value back.
        /// </summary>
        object DataValue { set; }
        void Clear();
    }

    public delegate void ContinueEventDelegate(object sender, ContinueEventArgs e);

    public delegate void DateTimeEventDelegate(object sender, DateTimeEventArgs e);
}
