/*
 * Builds a single-sheet .xls workbook in memory from a list and returns its bytes. Columns come
 * from the public properties that carry DisplayNameAttribute, in reflection order. Row 0 holds
 * their display names, and each list item fills one following row with the same properties
 * converted to text.
 */
using System.IO;
using NPOI.HSSF.UserModel;
using System.ComponentModel;
using System.Reflection;
using NPOI.SS.UserModel;
using System.Collections.Generic;
using System.Linq;
using System;

namespace JaldeTec.Framework.Common
{
    public class ExcelUtility<T>
    {
        public byte[] RetornaXM(IList<T> list)
        {
            HSSFWorkbook hssfworkbook = new HSSFWorkbook();
            ISheet sheet1 = hssfworkbook.CreateSheet();
            IRow row = sheet1.CreateRow(0);

            // The first item's runtime type is used, so properties of a derived type are included.
            // An empty list falls back to T and yields a sheet with only the header.
            PropertyInfo[] propInfos = (list.FirstOrDefault()?.GetType() ?? typeof(T)).GetProperties();
            var cellIndex = 0;

            foreach (var prop in propInfos)
            {
                var attributes = prop.GetCustomAttributes(typeof(DisplayNameAttribute), false);
                if (attributes.Any())
                {
                    var name = ((DisplayNameAttribute)attributes.FirstOrDefault()).DisplayName;
                    row.CreateCell(cellIndex).SetCellValue(name);
                    cellIndex++;
                }
            }

            // Freezes the header row so it stays visible while scrolling.
            sheet1.CreateFreezePane(0, 1, 0, 1);

            var rowIndex = 1;

            foreach (var item in list)
            {
                var dataRow = sheet1.CreateRow(rowIndex++);
                Type t = item.GetType();
                cellIndex = 0;
                foreach (var prop in propInfos)
                {
                    var attributes = prop.GetCustomAttributes(typeof(DisplayNameAttribute), false);
                    if (attributes.Any())
                    {
                        // The property is looked up by name on each item's own type, so every item
                        // must expose a property of each chosen name.
                        var tempPropInfo = t.GetProperty(prop.Name);
                        object value = tempPropInfo.GetValue(item, null);

                        // Convert.ToString turns a null value into empty cell text.
                        dataRow.CreateCell(cellIndex).SetCellValue(Convert.ToString(value));
                        cellIndex++;
                    }
                }
                
            }

            var stream = new MemoryStream();
            hssfworkbook.Write(stream);
            return stream.ToArray();
        }
    }
}
