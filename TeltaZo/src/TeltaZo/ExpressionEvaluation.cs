/*
 * Parses an infix arithmetic and logical expression into a postfix token list and evaluates that
 * list with a value stack. Setting Expression only clears the list and marks it changed. ToString
 * and Evaluate both call CheckExpression, which reads tokens with GetState and reorders them with
 * AddState through an operator stack, so parsing happens on first use. Evaluate takes field values
 * from the SetField dictionary or the OnField event, and takes operations from built-in cases or
 * the OnFunctionParams and OnFunction events. Parse errors throw, while a failing operation makes
 * Evaluate return Defs.Null.
 */
using BelleLio;
using System;
using System.Collections.Generic;

namespace TeltaZo
{
    public class ExpressionEvaluation
    {
        #region Fields
        /// <summary>
        /// Postfix form of the expression, rebuilt by CheckExpression; operators follow their
        /// operands, so "2+3*4" becomes 2 3 4 * +.
        /// </summary>
        List<Token> content = new List<Token>();
        string expression;
        /// <summary>
        /// Values given through SetField, keyed by the lowercased name when fieldsToLower is set;
        /// consulted before OnField and kept when Expression changes.
        /// </summary>
        Dictionary<string, double> fields = new Dictionary<string, double>();
        /// <summary>
        /// Set by the Expression setter and cleared at the end of a successful CheckExpression, so
        /// an unchanged expression is not parsed again.
        /// </summary>
        bool expressionChanged;
        /// <summary>
        /// Lowercases SetField keys and bare identifier fields; names written in square brackets
        /// keep their case.
        /// </summary>
        bool fieldsToLower = true;
        #endregion

        #region Events
        public class FieldArgs : EventArgs
        {
            public string FieldName;
            public double Value;
        }
        public delegate void FieldEvent(object sender, FieldArgs e);
        /// <summary>
        /// Raised by GetValue for a field missing from the dictionary; the handler must overwrite
        /// Value, since leaving it at Defs.Null makes GetValue throw.
        /// </summary>
        public event FieldEvent OnField;

        public class FunctionParamsArgs : EventArgs
        {
            public string FunctionName;
            public int nParamters;
        }
        public delegate void FunctionParamsEvent(object sender, FunctionParamsArgs e);
        /// <summary>
        /// Asked for the operand count of a name followed by '(' that is not built in; leaving
        /// nParamters at 0 makes GetState reject the function.
        /// </summary>
        public event FunctionParamsEvent OnFunctionParams;

        public class FunctionArgs : EventArgs
        {
            public string FunctionName;
            public List<double> vParam = new List<double>();
            public double result;
        }
        public delegate void FunctionEvent(object sender, FunctionArgs e);
        /// <summary>
        /// Computes operations that are not built in; vParam holds operands left to right, and a
        /// handler that does not set result yields 0.
        /// </summary>
        public event FunctionEvent OnFunction;
        #endregion

        #region classes of expression
        /// <summary>
        /// Priority is compared only by AddState; brackets, numbers and fields keep 0, which makes
        /// an open bracket stop every operator-popping loop.
        /// </summary>
        abstract class Token
        {
            public int priority;

            protected Token()
            {
                priority = 0;
            }
        }
        /// <summary>
        /// nOperands is how many values Evaluate pops from the stack for this operation.
        /// </summary>
        class Operation : Token
        {
            public string operation;
            public int nOperands;
            public Operation(string operation, int priority, int nOperands) : base()
            {
                this.priority = priority;
                this.operation = operation;
                this.nOperands = nOperands;
            }
            public override string ToString()
            {
                return operation;
            }
        }
        /// <summary>
        /// Only this type pops stacked operators of equal or higher priority before being pushed;
        /// unary operators and functions are pushed directly, so they bind to what follows them.
        /// </summary>
        class BinaryOperation : Operation
        {
            public BinaryOperation(string operation, int priority, int nOperands) : base(operation, priority, nOperands)
            { }
        }
        class NumberToken : Token
        {
            public double value;
            public NumberToken(double value) : base()
            {
                this.value = value;
                priority = 0;
            }
            public override string ToString()
            {
                return value.ToString(CultureUti.ciUSA);
            }
        }
        class FieldToken : Token
        {
            public string field;
            public FieldToken(string field) : base()
            {
                this.field = field;
                priority = 0;
            }
            public override string ToString()
            {
                return Defs.BeginField + field + Defs.EndField;
            }
        }
        class OpenBracket : Token
        {
            public OpenBracket() : base()
            {
                priority = 0;
            }
        }
        class CloseBracket : Token
        {
            internal CloseBracket() : base()
            {
                priority = 0;
            }
        }
        /// <summary>
        /// Being an Operation, a separator never triggers implicit multiplication in
        /// CheckExpression; AddState consumes it without adding it to content.
        /// </summary>
        class SeparatorToken : Operation
        {
            internal SeparatorToken() : base("(0)", 0, 0)
            {
            }
        }
        #endregion

        #region Constructor
        public ExpressionEvaluation()
        {
        }

        /// <summary>
        /// Parsing is deferred, so assigning FieldsToLower after Expression still affects how
        /// identifiers are read.
        /// </summary>
        public ExpressionEvaluation(string Expression, bool FieldsToLower = true)
        {
            this.Expression = Expression;
            this.fieldsToLower = FieldsToLower;
        }
        #endregion
        #region Properties
        public string Expression
        {
            get
            {
                return expression;
            }

            set
            {
                // Clearing content and flagging the change defers parsing to the next ToString or
                // Evaluate call.
                expression = value;
                content.Clear();
                expressionChanged = true;
            }
        }

        public void SetField(string FieldName, double Value)
        {
            // Setting an existing name again overwrites its value.
            fields[fieldsToLower ? FieldName.ToLower() : FieldName] = Value;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Lists the postfix tokens joined by Defs.Separator, e.g. "2*3+4" gives 2, 3, *, 4, + in
        /// that order; it parses first and can throw for an invalid expression.
        /// </summary>
        public override string ToString()
        {
            this.CheckExpression();

            if (content.Count == 0)
                return Consts.InevaluableText;

            string sResult = string.Empty;
            foreach (Token state in this.content)
            {
                if (state is SeparatorToken)
                    continue;
                if (sResult.Length > 0)
                    sResult += Defs.Separator;
                sResult += state.ToString();
            }
            return sResult;
        }

        /// <summary>
        /// Dictionary values are returned without checking; only a value obtained from OnField, or
        /// the default when no handler exists, is tested against Defs.Null, which throws.
        /// </summary>
        double GetValue(string Field)
        {
            if (fields.ContainsKey(Field))
                return fields[Field];

            double value = Defs.Null;
            if (this.OnField != null)
            {
                FieldArgs Fa = new FieldArgs();
                Fa.FieldName = Field;
                Fa.Value = Defs.Null;
                this.OnField(this, Fa);
                value = Fa.Value;
            }

            if (value == Defs.Null)
                throw new Exception(Consts.AStringIsNullOrEmpty2 + Field + "'");

            return value;
        }

        /// <summary>
        /// The built-in lookup uses the name as written, so a mixed-case name such as "Max" falls
        /// through to OnFunctionParams even though GetState stores the lowercased name.
        /// </summary>
        int GetFunctionNumParams(string functionName)
        {
            switch (functionName)
            {
                case "min":
                case "max":
                    return 2;

                case "abs":
                case "sqrt":
                case "sin":
                case "cos":
                case "tan":
                case "asin":
                case "acos":
                case "atan":
                case "sinh":
                case "cosh":
                case "tanh":
                case "exp":
                case "log":
                case "log10":
                    return 1;
            }

            if (OnFunctionParams != null)
            {
                FunctionParamsArgs Fa = new FunctionParamsArgs();
                Fa.FunctionName = functionName;
                Fa.nParamters = 0;
                this.OnFunctionParams(this, Fa);
                return Fa.nParamters;
            }

            // Returning 0 without a handler makes GetState throw for the unknown function.
            return 0;
        }

        /// <summary>
        /// vParam[0] is the left operand. Comparisons and logic return 1 or 0; '=' uses a 1e-8
        /// tolerance, and '&amp;', '|' and '!' treat only values above 1e-8 as true, so !(-1) is 1.
        /// </summary>
        double GetFunctionResult(string functionName, List<double> vParam)
        {
            switch (functionName)
            {
                case "+": return vParam[0] + vParam[1];
                case "-": return vParam[0] - vParam[1];
                case "~": return -vParam[0];
                case "*": return vParam[0] * vParam[1];
                case "/": return vParam[0] / vParam[1];
                case "^": return Math.Pow(vParam[0], vParam[1]);
                case "=": return Math.Abs(vParam[0] - vParam[1]) < 1e-8 ? 1 : 0;
                case "<": return vParam[0] < vParam[1] ? 1 : 0;
                case ">": return vParam[0] > vParam[1] ? 1 : 0;
                case "&": return (vParam[0] > 1e-8) && (vParam[1] > 1e-8) ? 1 : 0;
                case "|": return (vParam[0] > 1e-8) || (vParam[1] > 1e-8) ? 1 : 0;
                case "!": return vParam[0] > 1e-8 ? 0 : 1;
                case "min": return Math.Min(vParam[0], vParam[1]);
                case "max": return Math.Max(vParam[0], vParam[1]);
                case "abs": return Math.Abs(vParam[0]);
                case "sqrt": return Math.Sqrt(vParam[0]);
                case "sin": return Math.Sin(vParam[0]);
                case "cos": return Math.Cos(vParam[0]);
                case "tan": return Math.Tan(vParam[0]);
                case "asin": return Math.Asin(vParam[0]);
                case "acos": return Math.Acos(vParam[0]);
                case "atan": return Math.Atan(vParam[0]);
                case "sinh": return Math.Sinh(vParam[0]);
                case "cosh": return Math.Cosh(vParam[0]);
                case "tanh": return Math.Tanh(vParam[0]);
                case "exp": return Math.Exp(vParam[0]);
                case "log": return Math.Log(vParam[0]);
                case "log10": return Math.Log10(vParam[0]);
            }

            if (OnFunction != null)
            {
                FunctionArgs Fa = new FunctionArgs();
                Fa.FunctionName = functionName;
                Fa.vParam = vParam;
                this.OnFunction(this, Fa);
                return Fa.result;
            }

            // Unknown operations without an OnFunction handler evaluate to 0.
            return 0;
        }

        /// <summary>
        /// Reads one token starting at iPos and leaves iPos just past it; bLastWasSeparator tells
        /// whether a '-' here starts an operand (unary) or follows one (binary).
        /// </summary>
        Token GetState(ref int iPos, bool bLastWasSeparator)
        {
            char ch = expression[iPos];
            switch (ch)
            {
                case ' ':
                    iPos++;
                    // Spaces are skipped by reading the next token with the flag passed through; a
                    // space at the very end yields a separator, which only flushes operators down
                    // to the nearest open bracket.
                    return iPos < expression.Length ? GetState(ref iPos, ch == ',' ? true : bLastWasSeparator) : new SeparatorToken();

                case ',':
                    iPos++;
                    return new SeparatorToken();

                case '=':
                case '<':
                case '>':
                    iPos++;
                    return new BinaryOperation(ch.ToString(), 9, 2);

                case '+':
                    iPos++;
                    return new BinaryOperation(ch.ToString(), 10, 2);

                case '-':
                    iPos++;
                    // After an operand or ')', '-' is subtraction; at the start or after '(', ','
                    // or an operator it becomes a one-operand negation of priority 12, so "2*-3"
                    // parses as 2 3 negate * and gives -6.
                    if (!bLastWasSeparator)
                        return new BinaryOperation(ch.ToString(), 10, 2);
                    return new Operation(Consts.BigMinus, 12, 1);

                case '*':
                    iPos++;
                    return new BinaryOperation(ch.ToString(), 11, 2);

                case '/':
                    iPos++;
                    return new BinaryOperation(ch.ToString(), 11, 2);

                case '(':
                    iPos++;
                    return new OpenBracket();

                case ')':
                    iPos++;
                    return new CloseBracket();

                case '&':
                case '|':
                    iPos++;
                    return new BinaryOperation(ch.ToString(), 8, 2);

                case '!':
                    iPos++;
                    // Priority 200 makes '!' bind tighter than any binary operator that follows
                    // it, so "!a+b" means (!a)+b.
                    return new Operation(ch.ToString(), 200, 1);

                case '[':
                    // The field name runs to ']' or to the end of the string and keeps its case;
                    // the final increment skips the ']'.
                    iPos++;
                    string sField = string.Empty;
                    while (iPos < expression.Length && expression[iPos] != ']')
                    {
                        sField += expression[iPos];
                        iPos++;
                    }
                    iPos++;
                    return new FieldToken(sField);

                case '^':
                    iPos++;
                    // '^' has the highest binary priority, but equal priorities pop each other, so
                    // 2^3^2 is evaluated as (2^3)^2 = 64.
                    return new BinaryOperation(ch.ToString(), 13, 2);
            }

            // Identifiers may contain letters, digits and dots; one immediately followed by '(' is
            // a function with priority 90, anything else is a field.
            if (char.IsLetter(ch))
            {
                string sFunction = string.Empty;
                while (iPos < expression.Length && (expression[iPos] == '.' || char.IsLetterOrDigit(expression[iPos])))
                {
                    sFunction += expression[iPos];
                    iPos++;
                }

                if (iPos < expression.Length && expression[iPos] == '(')
                {
                    int nParams = GetFunctionNumParams(sFunction);
                    if (nParams == 0)
                    {
                        throw new Exception(Consts.InvalidExpression1 + expression + Consts.InvalidExpression2 + sFunction + Consts.InvalidExpression4);
                    }
                    return new Operation(sFunction.ToLower(), 90, nParams);
                }

                return new FieldToken(fieldsToLower ? sFunction.ToLower() : sFunction);
            }

            // Anything else is read as a number from the characters in
            // Consts.ExpressionValidNumberChars with the CultureUti.ciUSA culture; when the first
            // character is not among them, sValue stays empty and double.Parse throws.
            string sValidChars = Consts.ExpressionValidNumberChars;
            string sValue = string.Empty;
            while (iPos < expression.Length && sValidChars.IndexOf(expression[iPos]) >= 0)
            {
                sValue += expression[iPos];
                iPos++;
            }
            return new NumberToken(double.Parse(sValue, CultureUti.ciUSA));
        }

        /// <summary>
        /// Shunting-yard step: operands go straight to content, while operators and brackets pass
        /// through vStack; it also sets bLastWasSeparator for the next GetState call.
        /// </summary>
        void AddState(Token state, Stack<Token> vStack, ref bool bLastWasSeparator, ref int iLastMethodPos)
        {
            // A ',' pops operators back to the enclosing '(' but leaves the bracket, so the
            // arguments of max(1,2) are emitted as 1 2 ahead of the function.
            if (state is SeparatorToken)
            {
                bLastWasSeparator = true;
                while (vStack.Count > 0 && !(vStack.Peek() is OpenBracket))
                    this.content.Add(vStack.Pop());
                return;
            }

            if ((state is NumberToken) || (state is FieldToken))
            {
                bLastWasSeparator = false;
                this.content.Add(state);
                return;
            }

            if (state.GetType() == typeof(OpenBracket))
            {
                bLastWasSeparator = true;
                vStack.Push(state);
                return;
            }

            // A ')' pops to the matching '(' and discards it; with none, the error reports
            // iLastMethodPos+1, the 1-based index where this token's scan began, e.g. 2 for "2)".
            if (state.GetType() == typeof(CloseBracket))
            {
                bLastWasSeparator = false;
                bool Found = false;
                while (vStack.Count > 0)
                {
                    Token lastState = vStack.Pop();
                    if (lastState.GetType() == typeof(OpenBracket))
                    {
                        Found = true;
                        break;
                    }
                    this.content.Add(lastState);
                }

                if (!Found)
                {
                    throw new Exception(Consts.InvalidExpression1 + expression + Consts.InvalidExpression3 + (iLastMethodPos + 1) + Consts.InvalidExpression5);
                }
            }
            else if (vStack.Count == 0 || vStack.Peek().priority < state.priority || !(state is BinaryOperation))
            {
                bLastWasSeparator = true;
                vStack.Push(state);
            }
            else
            {
                bLastWasSeparator = true;
                // Pops every stacked operator of equal or higher priority, so in "2*3+4" the
                // arriving '+' emits '*' first, giving 2 3 * 4 +; popping stops at '(' because its
                // priority is 0.
                while (vStack.Count > 0 && vStack.Peek().priority >= state.priority)
                    this.content.Add(vStack.Pop());
                vStack.Push(state);
            }
        }

        void CheckExpression()
        {
            if (String.IsNullOrEmpty(expression) || !expressionChanged)
                return;

            content.Clear();
            if (string.IsNullOrEmpty(expression))
                return;

            // The expression starts as if after a separator, so a leading '-' is unary.
            bool bLastWasSeparator = true;
            Stack<Token> vStack = new Stack<Token>();
            int iPos = 0;
            int iLastMethodPos = 0;
            Token lastState = null;
            while (iPos < expression.Length)
            {
                Token state = this.GetState(ref iPos, bLastWasSeparator);
                // An operand or '(' directly after a number or field gets an implied
                // multiplication of priority 11 inserted first, so "2[x]" and "2(3)" parse as
                // products; none is inserted after ')'.
                if (!(state is Operation) && !(state is CloseBracket))
                {
                    if ((lastState is NumberToken) || (lastState is FieldToken))
                    {
                        bLastWasSeparator = false;
                        BinaryOperation ms = new BinaryOperation(Consts.BigMultiplication, 11, 2);
                        AddState(ms, vStack, ref bLastWasSeparator, ref iLastMethodPos);
                    }
                }
                AddState(state, vStack, ref bLastWasSeparator, ref iLastMethodPos);
                // Records where the next token's scan begins, for the position given in bracket
                // errors.
                iLastMethodPos = iPos;
                lastState = state;
            }

            // Remaining operators are emitted from the top of the stack down; an open bracket left
            // here means a '(' was never closed.
            while (vStack.Count > 0)
            {
                Token state = vStack.Pop();
                if (state is OpenBracket)
                {
                    throw new Exception(Consts.InvalidExpression1 + expression + Consts.InvalidExpression6);
                }
                content.Add(state);
            }

            // The flag is cleared only after a successful parse, so an expression that throws is
            // parsed again on the next call.
            expressionChanged = false;
        }

        /// <summary>
        /// Runs content as postfix with a value stack and returns the final top; an empty
        /// expression gives 0.
        /// </summary>
        public double Evaluate()
        {
            this.CheckExpression();

            if (content.Count == 0)
                return 0;

            // Caches field values for this call only, so OnField is raised at most once per
            // distinct field per Evaluate.
            Dictionary<string, double> locals = new Dictionary<string, double>();
            Stack<double> stack = new Stack<double>();
            foreach (Token state in content)
            {
                if (state is NumberToken)
                {
                    stack.Push(((NumberToken)state).value);
                    continue;
                }

                if (state is FieldToken)
                {
                    string field = ((FieldToken)state).field;
                    double fieldVal = 0;
                    if (locals.ContainsKey(field))
                        fieldVal = locals[field];
                    else
                    {
                        fieldVal = GetValue(field);
                        locals[field] = fieldVal;
                    }
                    stack.Push(fieldVal);
                    continue;
                }

                if (state is Operation)
                {
                    Operation op = state as Operation;
                    if (op.operation != "(0)")
                    {
                        List<double> vParam = new List<double>(op.nOperands);
                        SirioUti.Resize(vParam, op.nOperands);
                        for (int order = 0; order < op.nOperands; order++)
                            vParam[op.nOperands - 1 - order] = stack.Pop();
                        double result;
                        try
                        {
                            result = GetFunctionResult(op.operation, vParam);
                            // A result flagged by MathUti.IsNaN, or any exception from the
                            // operation, ends evaluation at once with Defs.Null.
                            if (MathUti.IsNaN(result))
                                return Defs.Null;
                        }
                        catch
                        {
                            return Defs.Null;
                        }
                        stack.Push(result);
                    }
                }
            }

            // Returns the top of the stack; any values below it are left unused.
            return stack.Pop();
        }
        #endregion
    }
}
