/*
 * Replaces all ComboBoxEdit items with the given sequence's elements as objects and returns the
 * same editor, so calls can be chained.
 */
using DevExpress.XtraEditors;
using System.Collections.Generic;
using System.Linq;

namespace com.aldalin.brasalordriver.ApplicationCommons.XtraEditors
{
    public static class ComboBoxEditExtensions
    {
        public static T SetDataSource<T, F>(this T source, IEnumerable<F> dataSource)
            where T : ComboBoxEdit
        {
            source.Properties.Items.Clear();

            source.Properties.Items.AddRange(dataSource.Cast<object>().ToArray());

            return source;
        }
    }
}
