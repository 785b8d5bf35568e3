using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace TeltaZo
{
    /// <summary>
    /// Generic parameters utilities.
    /// </summary>
    public static partial class SirioUti
    {
        /// <summary>
        /// Shared by every caller through the rand property. It is created on first use and is not
        /// guarded against concurrent first access.
        /// </summary>
        private static System.Random _rand;

        /// <summary>
        /// Characters of GenerateRandomCode: digits and capitals without 0 and O, which look alike.
        /// </summary>
        public const string AlfabetoCaratteriRandomCode = "123456789ABCDEFGHIJKLMNPQRSTUVWXYZ";
        /// <summary>
        /// Apre un file di testo e lo legge
        /// </summary>
        /// <param name="Filename"></param>
        /// <returns></returns>
        public static string ReadFile(string Filename)
        {
            StreamReader sr;
            string str;

            // A missing file gives null, not an empty string, so callers can tell the two apart.
            if (File.Exists(Filename) == false) return null;

            sr = File.OpenText(Filename);
            str = "";
            string s;

            // Every line, the last one included, gets "\r\n" on the end. The result therefore
            // always ends with a line break, whatever the file's own line endings were.
            while ( (s = sr.ReadLine() ) != null )
            {
                str = str + s + "\r\n";
            }
            // The reader is closed only on this path. An exception while reading leaves the file
            // open until the reader is finalized.
            sr.Close();
            return str;
        }

        /// <summary>
        /// Legge un file chiave=valore e crea una lista di chiave e valori
        /// </summary>
        /// <param name="Filename"></param>
        /// <returns></returns>
        public static NameValueCollection ReadKeyValue(string Filename)
        {
            NameValueCollection list = null;
            // A missing file gives null, while an existing file with no pairs gives an empty
            // collection.
            if (File.Exists(Filename) == false) return list;
            list = new NameValueCollection();
            StreamReader sr;

            sr = File.OpenText(Filename);
            string s;

            while ((s = sr.ReadLine()) != null)
            {
                // Only the first '=' splits the line, so "a=b=c" gives the key "a" and the value
                // "b=c". Lines without '=' are skipped. Keys and values are not trimmed.
                var idxsplit = s.IndexOf('=');
                if (idxsplit >= 0)
                {
                    var key = s.Substring(0, idxsplit);
                    var value = s.Substring(idxsplit + 1);
                    // NameValueCollection keeps repeated keys and joins their values with commas
                    // on lookup.
                    list.Add(key, value);
                }
            }
            sr.Close();
            
            return list;
        }

        /// <summary>
        /// Metodo che verifica se un codice di partita IVA è parimenti 
        /// valido oppure non lo è.
        /// </summary>
        /// <param name="sz_Codice">Codice di partita IVA</param>
        /// <returns>True se il codice è valido,in caso contrario False</returns>
        public static bool PIVA_IsValid(string sz_Codice)
        {
            const double ip = 0.0;
            int ret1;
            int ret2 = 0;
            int id = 0;
            int ip1 = 0;
            double ret_dbl = 6.0;
            int ret_int = 0;

            //Verifiche preliminari sulla stringa
            if(sz_Codice.Length !=  11)
                return false;
            else
            {
                //Utilizzo il metodo TryParse per determinare
                //se la stringa di input è numerica oppure no
                if
                (
                    double.TryParse(sz_Codice, NumberStyles.None,
                    NumberFormatInfo.InvariantInfo, out ret_dbl) == false
                )
                    return false;
                else
                {
                    // Rejects a leading sign, which NumberStyles.Integer would accept as a valid
                    // number. Eleven characters that include a '-' never pass as a VAT number.
                    if (ret_dbl < ip) return false;
                }
            }

            //Effettuo il calcolo della P.IVA
            while (id < 9)
            {
                ret1 = int.Parse(sz_Codice[id].ToString());
                ret2 += ret1;
                ret1 = int.Parse(sz_Codice[id + 1].ToString());
                // floor(d/5) plus (2d mod 10) is the digit sum of 2d. For d=7, 2d=14 gives 1+4=5,
                // and floor(7/5)=1 with 14 mod 10=4 gives the same 5.
                ip1 = (int)(Math.Floor(ret1 / 5.0));
                ip1 += (ret1 * 2) % 10;
                ret2 += ip1;
                id += 2;
            }

            // The check digit makes the total a multiple of ten. A sum of 37 gives 10-7=3, and a
            // sum of 40 gives 10, which is folded to 0 below.
            ret1 = 10 - (ret2 % 10);
            if (ret1 == 10) ret1 = 0;
            // Index 10 is the eleventh digit, which is compared with the computed check digit.
            ret_int = int.Parse(sz_Codice[10].ToString());
            if (ret1 == ret_int)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Metodo che verifica se un Codice Fiscale e valido oppure non lo è.
        /// </summary>
        /// <param name="sCFiscale">Codice da controllare</param>
        /// <returns>True se il codice è valido,in caso contrario False</returns>
        [Obsolete("Usa la classe ItalianFiscalCode")]
        public static bool CFisc_IsValid(string sCFiscale)
        {
            bool result = true;
            // A null code throws here. Lower-case input is accepted because it is upper-cased
            // before matching.
            string sCf = sCFiscale.ToUpper();
            string regex = @"^([A-Z]){6}([0-9]){2}([A-Z]){1}([0-9LMNPQRSTUV]){2}([A-Z]){1}([0-9LMNPQRSTUV]){3}([A-Z]){1}$";

            // The pattern fixes the length at 16 and the kind of character at each position. This
            // makes the index lookups below stay within range.
            Match m = Regex.Match(sCf, regex);
            if (m.Success == false) return false;
            if (result == false) return true;

            //Algoritmo di calcolo del carattere di controllo
            string s_odd = "BAFHJNPRTVCESULDGIMOQKWZYX";
            string s_even = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            string s_control = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            string s_letter = "ABCDEFGHILMNOPQRSTUVZ";
            int i = 0;
            int pos;

            // Characters at odd indexes 1..13 are scored by their plain value (digits 0-9, letters 0-25).
            for (int j = 1; j <= 13; j += 2)
            {
                pos = s_even.IndexOf(sCf[j]);
                i = i + (pos < 10 ? pos : pos - 10);
            }

            // Characters at even indexes 0..14 are scored through the odd-position table. Index 15 is
            // the control character and is left out of the sum.
            for (int j = 0; j <= 14; j += 2)
            {
                pos = s_even.IndexOf(sCf[j]);
                i = i + s_control.IndexOf(s_odd[pos < 10 ? pos : pos - 10]);
            }

            // The control letter must be the letter whose offset from 'A' equals the total modulo
            // 26.
            if ((i % 26) != (sCf[15] - 65))
                return false;
            else
                return true;
        }



        /// 
        /// Serve per pulire il campo di testo in input, perchè non vengano
        /// generati errori in fase di Update o Delete per clausole SQL...
        /// 
        [Obsolete]
        public static string NormalizeFieldText(string s)
        {
            // Only doubles single quotes. No other character is changed.
            return s.Replace("'", "''");
        }

        /// <summary>
        /// Concatena solo quando 'Add' non è nullo o vuoto
        /// </summary>
        public static string Concatenate(string s1, string s2, string Separator)
        {
            // Null and empty parts are both skipped, so the separator appears only between two
            // non-empty parts. Both empty gives "".
            string Text = "";

            if (s1 != null)
                if (s1.Length > 0)
                    Text += s1;

            if (s2 != null)
                if (s2.Length > 0)
                {
                    if (Text.Length > 0) Text += Separator;
                    Text += s2;
                }

            return Text;
        }

        /// <summary>
        /// Concatena solo quando 'Add' non è nullo o vuoto (usa il Prefix)
        /// </summary>
        public static void AppendString(ref string Text, string Prefix, string Add)
        {
            AppendString(ref Text, null, Prefix, Add);
        }


        /// <summary>
        /// Concatena solo quando 'Add' non è nullo o vuoto (usa il Prefix)
        /// </summary>
        public static void AppendString(ref string Text, string PrefixFirst, string PrefixNext, string Add)
        {
            // Nothing is appended for a null or empty value, and Text is left as it was, even when
            // it is null.
            if (Add == null || Add.Length == 0)
                return;
            if (Text == null) Text = string.Empty;
            // PrefixFirst is used only while Text is still empty, and PrefixNext after that. The
            // two-prefix overload passes null as PrefixFirst, and appending null to a string adds
            // nothing.
            Text += Text.Length > 0 ? PrefixNext : PrefixFirst;
            Text += Add;
        }

        /// <summary>
        /// Concatena solo quando 'Add' non è nullo o vuoto
        /// </summary>
        public static void AppendString(ref string Text, string Prefix, DateTime Add, string Format)
        {
            // A default DateTime (zero ticks) counts as "no date" and appends nothing.
            if (Add.Ticks == 0) return;
            AppendString(ref Text, Prefix, Add.ToString(Format));
        }

        /// <summary>
        /// Forza il punto come separatore decimale (sempre!)
        /// </summary>
        public static void ForceNumericFormat()
        {
            // The culture is cloned because the thread's current culture may be read-only. Only
            // this thread is affected, and every other culture setting is kept.
            CultureInfo ci = (CultureInfo)System.Threading.Thread.CurrentThread.CurrentCulture.Clone();
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = ",";
            ci.NumberFormat.CurrencyDecimalSeparator = ".";
            ci.NumberFormat.CurrencyGroupSeparator = ",";
            ci.NumberFormat.CurrencySymbol = "EUR";
            System.Threading.Thread.CurrentThread.CurrentCulture = ci;
        }


        /// <summary>
        /// Cultura italiana
        /// </summary>
        [Obsolete("Usa CultureUti")]
        public static CultureInfo ciItalian
        {
            get { return CultureUti.ciItalian; }
        }

        /// <summary>
        /// Cultura USA
        /// </summary>
        [Obsolete("Usa CultureUti")]
        public static CultureInfo ciUSA
        {
            get { return CultureUti.ciUSA; }
        }

        /// <summary>
        /// Cultura Inglese
        /// </summary>
        [Obsolete("Usa CultureUti")]
        public static CultureInfo ciGB
        {
            get { return CultureUti.ciUSA; }
        }





        /// <summary>
        /// Converte una data in un intervallo di giorni tra questa e oggi
        /// </summary>
        /// <param name="dt">Data da convertire in intervallo da oggi</param>
        /// <returns>Descrizione dell'intervallo di giorni</returns>
        public static string DateDiffToString(DateTime dt)
        {
            string ret = string.Empty;
            // The two-minute margin makes a date that is tomorrow count as "today" during the last
            // two minutes before midnight.
            if (dt.Date > DateTime.Now.AddMinutes(2).Date)
                ret += "tra " + ((int)(dt.Date - DateTime.Today).TotalDays).ToString() + " giorni";
            else if (dt.Date < DateTime.Today)
                ret += ((int)(DateTime.Today - dt.Date).TotalDays).ToString() + " giorni fà";
            else
                ret += "oggi";
            return ret;
        }

        /// <summary>
        /// Verifica se un tipo implementa una interfaccia
        /// </summary>
        /// <param name="type"></param>
        /// <param name="interfacetype"></param>
        /// <returns></returns>
        public static bool HasInterface(this Type type, Type interfacetype)
        {
            // Only the exact interface type is matched.
            foreach (var i in type.GetInterfaces())
            {
                if (i == interfacetype) return true;
            }
            return false;
        }

        /// <summary>
        /// Genera un codice random
        /// </summary>
        /// <returns></returns>
        public static string GenerateRandomCode(int Length = 10)
        {
            var s = string.Empty;

            for (int i = 0; i < Length; i++)
            {
                // The upper bound of Next is exclusive, so every index of the alphabet is
                // reachable and none goes past its end.
                s += AlfabetoCaratteriRandomCode[rand.Next(0, AlfabetoCaratteriRandomCode.Length)].ToString();
            }

            return s;
        }

        /// <summary>
        /// Converte il valore NULLO della stringa con il testo sostitutivo
        /// </summary>
        /// <param name="s1">Stringa da convertire</param>
        /// <param name="s2">Stringa sostitutiva per NULL</param>
        public static string Or(this string s1, string s2)
        {
            if (s1.IsNull()) return s2;
            return s1;
        }
        

        public static System.Random rand
        {
            get
            {
                // Seeded from the tick count. Two processes started within the same tick produce
                // the same sequence.
                if (_rand == null) _rand = new System.Random(Environment.TickCount);
                return _rand;
            }
        }

        public static string SizeToString(int Size)
        {
            // Units are binary: 1536 gives "1.5KB" and 1048576 gives "1.0MB".
            if (Size < 1024)
                return Size.ToString() + "b";
            if (Size < (1024 * 1024))
                return (((decimal)Size) / 1024).ToStringUSA(1) + "KB";
            if (Size < (1024 * 1024 * 1024))
                return (((decimal)Size) / 1024 / 1024).ToStringUSA(1) + "MB";

            // An int tops out just under 2 GB, so this branch covers 1 GB up to about 2.0GB.
            return (((decimal)Size) / 1024 / 1024 / 1024).ToStringUSA(1) + "GB";
        }

        /// <summary>
        /// Validate Fixed phone
        /// </summary>
        /// <param name="Phone">Phone to validate</param>
        /// <returns></returns>
        public static bool ValidateFixedPhone(string Phone)
        {
            // The lookahead requires at least one digit. The rest allows only digits, spaces, '+',
            // '-' and parentheses, so "()" alone fails.
            string str = @"^(?=.*[0-9])[- +()0-9]+$";

            // A null phone throws on Trim.
            if (!System.Text.RegularExpressions.Regex.Match(Phone.Trim(), str, System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validate mobile -- diverso più preciso
        /// </summary>
        /// <param name="Phone">Phone to validate</param>
        /// <returns></returns>
        public static bool ValidateMobilePhone(string Phone)
        {
            string str = @"^\s*[\+]?(([0(00]|[+])([2-9]\d{2,4}|[2-9]\d{1,3}|\d{3,4}|[2-9]))?)?(\d{4}|\d{3}|\d{2}|\d)?(\s*|[- .\/]){0,1}(?:([-\/ .])?(?:(?<=[- .\/])|^)(?:((-| |\.)?\(0+\)(?= |-|\.))|(?<=\)(\s?|.-|\.)?)(-|\.)?(\d(-| |\.)?){4,16}(\d(-| |\.)?){6,16})|(?!([-\/ .])(?:((-| |\.)?\(0+\)(?= |-|\.))|(?<=\)(\s?|.-|\.)?)(-|\.)?((\d(-|  |\.)?){4,16})(\d(-|  |\.| )?){6,16}(?![-\/ .]))(([-\/ .])?(?!(([-\/ .])|^)((-| |\.)?\(0+\)(?= |-|\.))|(?<=\)(\s?|.-|\.)?)(-|\.)?((\d(-| |\.)?){4,16})(\d(- |  |\.| )?){6,16}(?!([-\/ .])(((-| |\.)?\(0+\)(?= |-|\.))|(?<=\)(\s?|.-|\.)?)(-|\.)?(\d(-| |\.)?){4,5}\d{6,16})([-\/ .])?)){4,16})[ ]*((x|ext|extension)[ ]?[0-9]{1,4})?$";
            if (!System.Text.RegularExpressions.Regex.Match(Phone.Trim(), str, System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validate phone in mobile phone by regex --> From ValidatePhoneTextBox
        /// </summary>
        /// <param name="Phone">Phone to validate</param>
        /// <returns></returns>
        public static bool ValidatePhone(string Phone)
        {
            string str = @"^\s*[\+]?(([0(00]|[+])([2-9]\d{2,4}|[2-9]\d{1,3}|\d{3,4}|[2-9]))?)?(\d{4}|\d{3}|\d{2}|\d)?(\s*|[- .\/]){0,1}(?:([-\/ .])?(?:(?<=[- .\/])|^)(?:((-| |\.)?\(0+\)(?= |-|\.))|(?<=\)(\s?|.-|\.)?)(-|\.)?(\d(-| |\.)?){4,16}(\d(-| |\.)?){6,16})|(?!([-\/ .])(?:((-| |\.)?\(0+\)(?= |-|\.))|(?<=\)(\s?|.-|\.)?)(-|\.)?((\d(-|  |\.)?){4,16})(\d(-|  |\.| )?){6,16}(?![-\/ .]))(([-\/ .])?(?!(([-\/ .])|^)((-| |\.)?\(0+\)(?= |-|\.))|(?<=\)(\s?|.-|\.)?)(-|\.)?((\d(-| |\.)?){4,16})(\d(- |  |\.| )?){6,16}(?!([-\/ .])(((-| |\.)?\(0+\)(?= |-|\.))|(?<=\)(\s?|.-|\.)?)(-|\.)?(\d(-| |\.)?){4,5}\d{6,16})([-\/ .])?)){4,16})[ ]*((x|ext|extension)[ ]?[0-9]{1,4})?$";
            if (!System.Text.RegularExpressions.Regex.Match(Phone.Trim(), str, System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Controlla se un oggetto è un certo tipo (supporto interfacce)
        /// </summary>
        /// <param name="o"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool Is(this object o, Type t)
        {
            // Interfaces are checked against the runtime type's full interface list. All other
            // types use IsInstanceOfType, which also accepts subclasses. A null object throws in
            // the interface branch.
            if (t.IsInterface)
                return o.GetType().HasInterface(t);
            else
                return t.IsInstanceOfType(o);
        }

        /// <summary>
        /// Ridimensiona la lista a tot elementi
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="sz"></param>
        public static void Resize<T>(this List<T> list, int sz)
        {
            int cur = list.Count;
            // Shrinking drops items from the end. Growing pads with default(T).
            if (sz < cur)
                list.RemoveRange(sz, cur - sz);
            else if (sz > cur)
            {
                if (sz > list.Capacity)//this bit is purely an optimisation, to avoid multiple automatic capacity changes.
                    list.Capacity = sz;
                list.AddRange(Enumerable.Repeat(default(T), sz - cur));
            }
        }

        public static T GetRight<T>(this List<T> list, int index)
        {
            // Indexes from the end: 0 is the last item. An index outside the list throws.
            int i = list.Count - 1 - index;
            return list[i];
        }

        /// <summary>
        /// Recupera l'ultimo elemento di una pila se esiste altrimenti null
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <returns></returns>
        public static T PeekSecure<T>(this Stack<T> list) where T : class
        {
            // Only for reference types, so null can stand for "empty stack".
            if (list.Count == 0) return null;
            return list.Peek();
        }

        /// <summary>
        /// Recupera il parametro simulando un dizionario
        /// </summary>
        /// <param name="enumeration"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static object Param(this Enum enumeration, string key)
        {
            // ToString of a combined flags value or an undefined value matches no member, and the
            // method then returns null.
            MemberInfo[] memInfo = enumeration.GetType().GetMember(enumeration.ToString());
            if (memInfo != null)
            {
                if (memInfo.Length > 0)
                {
                    object[] attribs = memInfo[0].GetCustomAttributes(typeof(ParamsAttribute), false);
                    if (attribs != null)
                    {
                        if (attribs.Length > 0)
                        {
                            // ParamsAttribute entries are searched before ParamAttribute entries.
                            // The first key found wins.
                            foreach (ParamsAttribute p in attribs)
                            {
                                if(p != null)
                                {
                                    if (p.HasParam(key))
                                        return p[key];
                                }
                            }
                        }
                    }

                    attribs = memInfo[0].GetCustomAttributes(typeof(ParamAttribute), false);
                    if (attribs != null)
                    {
                        if (attribs.Length > 0)
                        {
                            foreach (ParamAttribute p in attribs)
                            {
                                if (p != null)
                                {
                                    if (p.key == key)
                                        return p.value;
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Recupera il parametro simulando un dizionario
        /// </summary>
        /// <param name="enumeration"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static T Param<T>(this Enum enumeration, string key, T _default=default(T))
        {
            MemberInfo[] memInfo = enumeration.GetType().GetMember(enumeration.ToString());
            if (memInfo != null)
            {
                if (memInfo.Length > 0)
                {
                    object[] attribs = memInfo[0].GetCustomAttributes(typeof(ParamsAttribute), false);
                    if (attribs != null)
                    {
                        if (attribs.Length > 0)
                        {
                            foreach (ParamsAttribute p in attribs)
                            {
                                if (p != null)
                                {
                                    if (p.HasParam(key))
                                    {
                                        object oo = p[key];
                                        // A value found under the key but of another type is
                                        // skipped, and the search goes on. If nothing fits, the
                                        // default is returned.
                                        if (oo is T)
                                            return (T)oo;
                                    }
                                }
                            }
                        }
                    }

                    attribs = memInfo[0].GetCustomAttributes(typeof(ParamAttribute), false);
                    if (attribs != null)
                    {
                        if (attribs.Length > 0)
                        {
                            foreach (ParamAttribute p in attribs)
                            {
                                if (p != null)
                                {
                                    if (p.key == key)
                                    {
                                        object oo = p.value;
                                        if (oo is T)
                                            return (T)oo;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return _default;
        }


        /// <summary>
        /// Recupera il parametro simulando un dizionario
        /// </summary>
        /// <param name="enumeration"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static T Param<T>(this MemberInfo mi, string key, T _default = default(T))
        {
            object[] attribs = mi.GetCustomAttributes(typeof(ParamsAttribute), false);
            if (attribs != null)
            {
                if (attribs.Length > 0)
                {
                    foreach (ParamsAttribute p in attribs)
                    {
                        if (p != null)
                        {
                            if (p.HasParam(key))
                            {
                                object oo = p[key];
                                if (oo is T)
                                    return (T)oo;
                            }
                        }
                    }
                }
            }

            attribs = mi.GetCustomAttributes(typeof(ParamAttribute), false);
            if (attribs != null)
            {
                if (attribs.Length > 0)
                {
                    foreach (ParamAttribute p in attribs)
                    {
                        if (p != null)
                        {
                            if (p.key == key)
                            {
                                object oo = p.value;
                                if (oo is T)
                                    return (T)oo;
                            }
                        }
                    }
                }
            }
            return _default;
        }


        /// <summary>
        /// Clona un punto
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public static Point Clone(this Point p)
        {
            return new Point(p.X, p.Y);
        }

        /// <summary>
        /// Inverte il punto
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public static Point Inverted(this Point p)
        {
            return new Point(-p.X, - p.Y);
        }

        /// <summary>
        /// Somma due punti
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static Point Sum(this Point p1, Point p2)
        {
            return new Point(p1.X + p2.X, p1.Y + p2.Y);
        }

        /// <summary>
        /// Torna true se il processo e' in debug
        /// </summary>
        public static bool isDebug
        {
            get
            {
                return System.AppDomain.CurrentDomain.FriendlyName.EndsWith(".vshost.exe");
            }
        }

        /// <summary>
        /// Read "embedded resource"
        /// </summary>
        /// <param name="asm"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string ReadStringResource(this Assembly asm, string name)
        {
            // Backslashes become dots so that folder-style paths match manifest resource names.
            name = name.Replace('\\', '.');
            string data = null;
            using (Stream resFilestream = asm.GetManifestResourceStream(name))
            {
                if (resFilestream != null)
                {
                    using (StreamReader sr = new StreamReader(resFilestream))
                    {
                        data = sr.ReadToEnd();
                    }
                }
                else   //usa il resources manager
                {
                    // With no manifest stream, the text after the last dot is taken as the
                    // resource key and the part before it as the base name of the resource file.
                    int idx = name.LastIndexOf('.');
                    if (idx >= 0)
                    {
                        string rname = name.Substring(idx + 1);
                        string ns = name.Substring(0, idx);
                        var rssmgr = new System.Resources.ResourceManager(ns, asm);
                        if (rssmgr != null)
                        {
                            data = rssmgr.GetString(rname);
                        }
                    }
                }
            }
            return data;
        }
        /// <summary>
        /// Read "embedded resource"
        /// </summary>
        /// <param name="asm"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static byte[] ReadBytesResource(this Assembly asm, string name)
        {
            name = name.Replace('\\', '.');
            byte[] data;
            using (Stream resFilestream = asm.GetManifestResourceStream(name))
            {
                if (resFilestream != null)
                {
                    using (var ms = new MemoryStream())
                    {
                        resFilestream.CopyTo(ms);
                        data = ms.ToArray();
                    }
                    return data;
                }
                else
                {
                    int idx = name.LastIndexOf('.');
                    if (idx >= 0)
                    {
                        string rname = name.Substring(idx + 1);

                        //lettura da resources (leggo prima i byte per intero)...
                        string ns = name.Substring(0, idx);
                        var rssmgr = new System.Resources.ResourceManager(ns, asm);
                        if (rssmgr != null)
                        {
                            using (MemoryStream ms = new MemoryStream())
                            {
                                // A missing key makes GetStream return null, and CopyTo then
                                // throws.
                                rssmgr.GetStream(rname).CopyTo(ms);
                                data = ms.ToArray();
                            }
                            return data;
                        }
                    }
                }
            }
            return null;
        }

        public static double Next(this Random random, double min, double max)
        {
            // The result is in [min, max) when min < max.
            return random.NextDouble() * (max - min) + min;
        }

        public static float Next(this Random random, float min, float max)
        {
            return (float)random.Next((double)min, (double)max);
        }

        public static bool Value(this bool? value, bool defaultValue = false) => value.HasValue ? value.Value : defaultValue;
        /// <summary>
        /// The defaults are not zero: a null int gives int.MaxValue and a null double gives NaN.
        /// </summary>
        public static int Value(this int? value, int defaultValue = int.MaxValue) => value.HasValue ? value.Value : defaultValue;
        public static double Value(this double? value, double defaultValue = double.NaN) => value.HasValue ? value.Value : defaultValue;

        /// <summary>
        /// Inizializza la gestione dei dll dinamici
        /// </summary>
        public static void InitDynamicDllLoad()
        {
            // Must be called before AddDllDirectory, which adds to the search path set up by this
            // call.
            SetDefaultDllDirectories(0x00001000);

            string arch = "Registration DLLs (x86)";
            if (Environment.Is64BitProcess) arch = "Registration DLLs (x64)";

            // The folder is chosen by process bitness, so a 32-bit process never loads the x64
            // DLLs.
            var path = System.IO.Path.Combine(System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase, arch);
            AddDllDirectory(path);
        }

        public static void AddDllSearchFolder(string path)
        {
            AddDllDirectory(path);
        }

        public static Exception InnerestException(this Exception exception)
        {
            var x = exception.InnerException;
            if (x == null) return exception;
            // Recurses down to the deepest inner exception. An exception with no inner one returns
            // itself.
            return x.InnerestException() ?? exception;
        }
        [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        static extern bool SetDefaultDllDirectories(uint directoryFlags);

        [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        static extern int AddDllDirectory(string lpPathName);

        /// <summary>
        /// Imported by ordinal, not by name.
        /// </summary>
        [DllImport("shlwapi.dll", EntryPoint = "#437", SetLastError = true)]
        static extern bool IsOS(int os);

        public static bool isWindowsServer
        {
            get
            {
                return IsOS(29);
            }
        }

        /// <summary>
        /// Re deve essere accodata la rinomina delle risorse embedded in Sirio: sostituire . con _
        /// </summary>
        /// <param name="asm"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetResourceAsString(this Assembly asm, string name)
        {
            // The name is used as given, with no backslash-to-dot mapping.
            using (Stream resFilestream = asm.GetManifestResourceStream(name))
            {
                if (resFilestream != null)
                {
                    using (StreamReader sr = new StreamReader(resFilestream))
                    {
                        return sr.ReadToEnd();
                    }
                }
                else //usa il resources manager
                {
                    int idx = name.LastIndexOf('.');
                    if (idx >= 0)
                    {
                        string nascmb = name.Substring(0, idx);
                        string namecmb = name.Substring(idx + 1);
                        var rssmgr = new System.Resources.ResourceManager(nascmb, asm);
                        if (rssmgr != null)
                        {
                            return rssmgr.GetString(namecmb);
                        }
                    }
                }
            }
            return null;
        }
    }
    #region Text

    /// <summary>
    /// Attributo per parametrizzare i testi da localizzare mediante risorse o altre tecniche
    /// è possibile anche usare & per accedere alle risorse
    /// </summary>
    public class TextAttribute : Attribute
    {
        string _text;
        public TextAttribute(string text)
        {
            _text = text;
        }
        /// <summary>
        /// Testo eventualmente tradotto
        /// </summary>
        public string text
        {
            get
            {
                if (_text.IsNull()) return _text;
                if (_text.StartsWith(CultureUti.JSonPrefix))
                    return CultureUti.JSonToCulture(_text);
                else
                    return CultureUti.Delocalize(_text, true);
            }
        }
    } 
    #endregion
}
