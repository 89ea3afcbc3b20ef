using System;
using System.Reflection;
using System.Text;

namespace QUALALIA.BaseServices
{
    public static class Dbg
    {
        /// <summary>
        /// Lists the fields, properties and methods a type declares, one per line.
        /// </summary>
        public static string DisplayClass(Type type)
        {
            StringBuilder sb = new StringBuilder();
            foreach (MemberInfo member in type.GetMembers(BindingFlags.Public | BindingFlags.NonPublic |
                BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                sb.AppendLine(member.MemberType + " " + member);
            }
            return sb.ToString();
        }
    }
}
