/*
 * Reads a single public property by name through reflection and returns an empty string instead
 * when no property of that name exists. A null obj throws.
 */
using System.Reflection;

namespace SourceGrid.Extensions.PingGrids
{
	public class ReflectionPropertyResolver : IPropertyResolver
	{
        public static ReflectionPropertyResolver SharedInstance = new ReflectionPropertyResolver();

        public object ReadValue(object obj, string propertyPath)
        {
            PropertyInfo info = obj.GetType().GetProperty(propertyPath);

            if (info != null)
                return info.GetValue(obj, null);
            else
                return string.Empty;
        }
    }
}
