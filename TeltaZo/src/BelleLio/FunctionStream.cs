/*
 * Records one unmapped item kept during reading: its kind, name and value.
 */
using System;
using TeltaZo;

namespace BelleLio {
    internal class FunctionStream {
        internal PathHelper path;
        internal string fn;
        internal object fo;

        internal enum PathHelper {
            Attribute,
            Child,
            Content
        };
    }
}
