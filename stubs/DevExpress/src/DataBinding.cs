// Stand-in helper for the DevExpress data controls (not a DevExpress type): reads the rows and the fields of a
// data source (IList, IListSource, any IEnumerable) the way Windows Forms binding does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.Data
{
    internal static class DataSourceReader
    {
        /// <summary>The rows of the source, read now (an IEnumerable query is evaluated on each call).</summary>
        public static List<object> Rows(object dataSource)
        {
            if (dataSource == null) return new List<object>();
            object list = ListBindingHelper.GetList(dataSource);
            if (list is IEnumerable e && !(list is string)) return e.Cast<object>().ToList();
            return new List<object> { list };
        }

        /// <summary>The fields of the source's items, in declaration order.</summary>
        public static PropertyDescriptorCollection Fields(object dataSource)
        {
            if (dataSource == null) return new PropertyDescriptorCollection(new PropertyDescriptor[0]);
            PropertyDescriptorCollection props = ListBindingHelper.GetListItemProperties(dataSource);
            if (props.Count == 0)
            {
                // An IEnumerable<T> query has no typed list: take the fields of its element type.
                Type t = dataSource.GetType().GetInterfaces().Concat(new[] { dataSource.GetType() })
                    .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                    .Select(i => i.GetGenericArguments()[0]).FirstOrDefault();
                if (t != null) props = TypeDescriptor.GetProperties(t);
            }
            return props;
        }

        public static object Convert(object value, Type target)
        {
            if (value == null || target.IsInstanceOfType(value)) return value;
            Type t = Nullable.GetUnderlyingType(target) ?? target;
            if (value is string s && s.Length == 0 && t != typeof(string)) return target.IsValueType && Nullable.GetUnderlyingType(target) == null ? Activator.CreateInstance(target) : null;
            TypeConverter c = TypeDescriptor.GetConverter(t);
            return c.CanConvertFrom(value.GetType()) ? c.ConvertFrom(null, System.Globalization.CultureInfo.CurrentCulture, value) : System.Convert.ChangeType(value, t);
        }
    }
}
