using System;

namespace Renbelix.Core.Server
{
    /// <summary>
    /// Attribute to mark a field as being a child element of an
    /// OTS info structure.  These may be serialized as attributes or
    /// child element List with "all" children.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal class InfoFieldAttribute : Attribute
    {
        private string _key;
        private string _attribute;

        /// <summary>
        /// Attribute defaults to "val" until a named argument sets it.
        /// </summary>
        public InfoFieldAttribute(string key)
        {
            this._key = key;
            this._attribute = "val";
        }

        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        public string Attribute
        {
            get { return _attribute; }
            set { _attribute = value; }
        }
    }
}
