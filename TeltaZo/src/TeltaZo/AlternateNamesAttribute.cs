/*
 * Attribute holding several names given as one semicolon-separated string, e.g. "a;b".
 */
using BelleLio;
using System;

namespace TeltaZo
{
    public class AlternateNamesAttribute : Attribute
    {
        public string[] names;
        public AlternateNamesAttribute(string names)
        {
            this.names = names.Split(';');
        }
    }
}
