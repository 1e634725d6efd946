/*
 * Attributes that LitJson member mapping can read to treat fields and properties differently. They
 * can skip a member when serializing, deserializing or both, list member names to skip on a class
 * or struct, mark a member with JsonInclude, or give it an alias name. They only carry data, and
 * the code that reads them decides their effect.
 */
using System;
using System.Collections.Generic;

namespace LitJson
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class JsonIgnore : Attribute
    {
        public JsonIgnore()
        {
            // With no argument both flags are combined, so the member is ignored in both
            // directions.
            this.Usage = JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing;
        }

        public JsonIgnore(JsonIgnoreWhen usage)
        {
            this.Usage = usage;
        }

        public JsonIgnoreWhen Usage { get; private set; }
    }

    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Struct,
        AllowMultiple = true)]
    public class JsonIgnoreMember : Attribute
    {
        public JsonIgnoreMember(params string[] members) : this((ICollection<string>)members) { }

        public JsonIgnoreMember(ICollection<string> members)
        {
            // Copying into a HashSet drops duplicate names. A null collection makes the HashSet
            // constructor throw, while a params call with no arguments gives an empty set.
            this.Members = new HashSet<string>(members);
        }

        public HashSet<string> Members { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class JsonInclude : Attribute
    {
        public JsonInclude() { }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class JsonAlias : Attribute
    {
        public JsonAlias(string aliasName, bool acceptOriginalName = false)
        {
            this.Alias = aliasName;
            this.AcceptOriginal = acceptOriginalName;
        }

        public string Alias { get; private set; }
        public bool AcceptOriginal { get; private set; }
    }
}
