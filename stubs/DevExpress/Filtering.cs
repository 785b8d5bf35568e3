// Stand-in for DevExpress.Data.Filtering (DevExpress WinForms suite): the filter criteria tree
// (operators and operands) that grids build and code turns into SQL.
using System.Collections.Generic;

namespace DevExpress.Data.Filtering
{
    public enum BinaryOperatorType { Equal, NotEqual, Greater, Less, LessOrEqual, GreaterOrEqual, BitwiseAnd, BitwiseOr, BitwiseXor, Divide, Modulo, Multiply, Plus, Minus }
    public enum UnaryOperatorType { BitwiseNot, Plus, Minus, Not, IsNull }
    public enum GroupOperatorType { And, Or }
    public enum FunctionOperatorType { None, IsNull, LocalDateTimeThisWeek, LocalDateTimeNextWeek, LocalDateTimeNextMonth, LocalDateTimeNextYear, LocalDateTimeDayAfterTomorrow }

    /// <summary>
    /// Here each operator only stores its operands; the DevExpress CriteriaOperator can also parse
    /// criteria text and print itself as criteria text.
    /// </summary>
    public abstract class CriteriaOperator { }

    public class OperandProperty : CriteriaOperator
    {
        public OperandProperty(string propertyName) { PropertyName = propertyName; }
        public string PropertyName { get; set; }
    }
    public class OperandValue : CriteriaOperator
    {
        public OperandValue(object value) { Value = value; }
        public object Value { get; set; }
    }
    public class BinaryOperator : CriteriaOperator
    {
        public BinaryOperator(CriteriaOperator left, CriteriaOperator right, BinaryOperatorType type) { LeftOperand = left; RightOperand = right; OperatorType = type; }
        public BinaryOperator(string propertyName, object value, BinaryOperatorType type) : this(new OperandProperty(propertyName), new OperandValue(value), type) { }
        public CriteriaOperator LeftOperand { get; set; }
        public CriteriaOperator RightOperand { get; set; }
        public BinaryOperatorType OperatorType { get; set; }
    }
    public class UnaryOperator : CriteriaOperator
    {
        public UnaryOperator(UnaryOperatorType type, CriteriaOperator operand) { OperatorType = type; Operand = operand; }
        public CriteriaOperator Operand { get; set; }
        public UnaryOperatorType OperatorType { get; set; }
    }
    public class GroupOperator : CriteriaOperator
    {
        public GroupOperator(GroupOperatorType type, params CriteriaOperator[] operands) { OperatorType = type; Operands = new List<CriteriaOperator>(operands); }
        public List<CriteriaOperator> Operands { get; private set; }
        public GroupOperatorType OperatorType { get; set; }
    }
    public class FunctionOperator : CriteriaOperator
    {
        public FunctionOperator(FunctionOperatorType type, params CriteriaOperator[] operands) { OperatorType = type; Operands = new List<CriteriaOperator>(operands); }
        public List<CriteriaOperator> Operands { get; private set; }
        public FunctionOperatorType OperatorType { get; set; }
    }
}

namespace DevExpress.Data { }
