/*
 * Business-layer access to brand rows: each query asks the data-layer Brand for a DataSet and
 * converts its first table into a list of Brand models through DataTableBrandList.
 */
using System.Data;
using System.Collections.Generic;
using DSP.Models;

namespace DSP.BLL
{
	/// <summary>
	/// 品牌表
	/// </summary>
	public class Brand
	{
        /// <summary>
        /// One data-layer instance serves both the queries and the row mapping.
        /// </summary>
        private readonly DSP.DAL.Brand dal = new DSP.DAL.Brand();

		/// <summary>
		///索引列表查询
		/// </summary>

        public List<DSP.Models.Brand> GetDevice()
		{
			DataSet ds = dal.GetDevice();
			return DataTableBrandList(ds.Tables[0]);
		}

        public List<DSP.Models.Brand> GetSubDevice(string strWhere)
        {
            // strWhere is handed to the data layer unchanged.
            DataSet ds = dal.GetSubDevice(strWhere);
            return DataTableBrandList(ds.Tables[0]);
        }

		/// <summary>
		///  DataTable To List
		/// </summary>
		public List<DSP.Models.Brand> DataTableBrandList(DataTable dt)
		{
            List<DSP.Models.Brand> modelList = new List<DSP.Models.Brand>();
			int rowsCount = dt.Rows.Count;
			if (rowsCount > 0)
			{
                DSP.Models.Brand model;
				for (int n = 0; n < rowsCount; n++)
				{
					model = dal.DataRowToModelDevice(dt.Rows[n]);
					// Rows mapped to null are skipped, so the list may be shorter than the table;
					// an empty table yields an empty list, never null.
					if (model != null)
					{
						modelList.Add(model);
					}
				}
			}
			return modelList;
		}

        public List<DSP.Models.Brand> DataBrandList(DataTable dt)
        {
            List<DSP.Models.Brand> modelList = new List<DSP.Models.Brand>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                DSP.Models.Brand model;
                for (int n = 0; n < rowsCount; n++)
                {
                    // Same loop as DataTableBrandList, but rows are mapped with DataRowToDevice
                    // instead.
                    model = dal.DataRowToDevice(dt.Rows[n]);
                    if (model != null)
                    {
                        modelList.Add(model);
                    }
                }
            }
            return modelList;
        }
	}
}
