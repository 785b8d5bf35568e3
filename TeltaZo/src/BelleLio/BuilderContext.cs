/*
 * Builds the context's field table once, only when a parent is set, by running MakeSchema and then
 * storing an empty dictionary.
 */
using System.Collections.Generic;
using System.Data.Common;
using TeltaZo;

namespace BelleLio {
    /// Contesto di costruzione di un apparato.
    internal class BuilderContext : DataInterfaceBase<BuilderContext.DriveLayout> {

        /// <summary>
        /// Passes null for the apparatus group schema and the following base argument.
        /// </summary>
        public BuilderContext(string schemaName, DbConnection connection)
            : base(schemaName, null, null, connection) {
        }

        public BuilderContext(string schemaName, string apparatusGroupSchema, DbConnection connection)
            : base(schemaName, apparatusGroupSchema, null, connection) {
        }

        protected override void MakeFields(object defaultsObject = null) {
            // An existing vField is kept, so repeated calls don't rebuild it. With no parent,
            // nothing is built.
            if (vField != null || base.parent == null) {
                return;
            }
            vField = this.CreateFields(defaultsObject);
        }

        private Dictionary<string, DataInterfaceBase<DriveLayout>.FieldInfo> CreateFields(object defaultsObject = null) {
            // MakeSchema runs first for its own effects. The dictionary below is returned with no
            // entries.
            this.MakeSchema(defaultsObject);

            var newValues = new Dictionary<string, DataInterfaceBase<DriveLayout>.FieldInfo>();

            return newValues;
        }

        public class DriveLayout {
        }
    }
}
