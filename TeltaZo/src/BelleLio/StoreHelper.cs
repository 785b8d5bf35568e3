/*
 * Converts double arrays to and from a single attribute string. Writing joins the elements with
 * '|' and reading splits on '|'; any other type gives false or null.
 */
using System;
using System.Text;
using BelleLio;
using TeltaZo;

namespace BelleLio {
    internal static class StoreHelper {
        public static bool IsAttribute(Type type) {
            if(type == typeof(double[])) {
                return true;
            }
            return false;
        }

        public static string ToAttributeValueByType(Type type, object value) {
            if(value == null) {
                return null;
            }
            if(type == typeof(double[])) {
                StringBuilder sb = new StringBuilder();
                foreach(double d in (double[])value) {
                    // A separator goes only between elements, so a two-element array gives two
                    // parts joined by one '|', and an empty array gives an empty string.
                    if(sb.Length != 0) {
                        sb.Append('|');
                    }
                    sb.Append(CultureUti.ToStringUSA(d));
                }
                return sb.ToString();
            }
            return null;
        }

        public static object FromAttributeValueByType(Type type, string s) {
            if(StringUti.IsNull(s)) {
                return null;
            }
            if(type == typeof(double[])) {
                string[] strs = s.Split('|');
                double[] values = new double[strs.Length];
                for(int i = 0; i < strs.Length; i++) {
                    values[i] = strs[i].ToDoubleUSA(0);
                }
                return values;
            }
            return null;
        }
    }
}
