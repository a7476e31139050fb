/*
 * Replaces all items of a DevExpress RadioGroup with one item per element of the data source, each
 * built by the caller's itemCreator. The old items are cleared first, so repeated calls never pile
 * up entries.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace com.aldalin.brasalordriver.ApplicationCommons.XtraEditors
{
	public static class RadioGroupExtensions
	{
		public static void SetDataSource<TDataSourceItem>(
			this RadioGroup source,
			IEnumerable<TDataSourceItem> dataSource,
			Func<TDataSourceItem, RadioGroupItem> itemCreator)
		{
			source.Properties.Items.Clear();
			foreach(var dataSourceItem in dataSource)
			{
				source.Properties.Items.Add(itemCreator(dataSourceItem));
			}
		}
	}
}
