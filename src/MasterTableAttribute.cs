/*
 * An attribute that tags a class, at most once and not inherited, with a master table name.
 */
using UnityEngine;

namespace Minerel {
    [System.AttributeUsageAttribute(System.AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class MasterTableAttribute : System.Attribute {
        public MasterTableAttribute (string tableName) {
            TableName = tableName;
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public string TableName { get; private set; }
    }
}
