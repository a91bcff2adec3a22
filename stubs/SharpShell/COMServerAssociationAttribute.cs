// Stand-in for SharpShell.Attributes.COMServerAssociationAttribute: the file types a server class serves.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SharpShell.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class COMServerAssociationAttribute : Attribute
    {
        public COMServerAssociationAttribute(params string[] associations)
        {
            Associations = associations;
        }

        public string[] Associations { get; }

        // The file types that the server class declares with this attribute (none: empty).
        public static IEnumerable<string> GetAssociations(Type serverType)
        {
            return serverType.GetCustomAttributes(typeof(COMServerAssociationAttribute), true)
                .Cast<COMServerAssociationAttribute>().SelectMany(a => a.Associations).ToArray();
        }
    }
}
