/*
 * Reports whether a member is a property with a setter of any visibility, private included;
 * fields, methods and other members give false.
 */
using System.Reflection;

namespace JsonNet.PrivateSettersContractResolvers
{
    internal static class MemberInfoExtensions
    {
        internal static bool IsPropertyWithSetter(this MemberInfo member)
        {
            var property = member as PropertyInfo;
            if (property != null)
            {
                return property.GetSetMethod(true) != null;
            }

            return false;
        }
    }
}
