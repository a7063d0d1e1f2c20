/*
 * Reads rows of the Brand table from SQL Server and maps them to Models.Brand objects. GetDevice
 * and GetSubDevice build a select of the same eight columns and run it through DeviceQuery, which
 * opens a new connection for each call. The two mapping methods then turn DataRow values into a
 * model, skipping NULL values in the Guid, logo and integer columns.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DSP.DAL
{
    /// <summary>
    /// 设备表
    /// </summary>
    public class Brand
    {
        /// <summary>
        /// Every query in this class shares this string, and DeviceQuery reads it on each call, so
        /// a change applies to the next query.
        /// </summary>
        public static string connectionDeviceString = "server=db.example;database=device_db;uid=app_user;pwd=YOUR_PASSWORD";

        /// <summary>
        /// 获取所有设备
        /// </summary>
        /// <returns></returns>
        public DataSet GetDevice()
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select Br_ID,Br_Name,Br_Logo,Br_Pwd,Br_Website,Br_DeviceID,Br_Remark,Br_SubDeviceID ");
            strSql.Append(" FROM Brand ");
            // Rows come back sorted by Br_DeviceID, smallest first.
            strSql.Append(" order by Br_DeviceID ASC");
            return DeviceQuery(strSql.ToString());
        }

        /// <summary>
        /// 子设备列表
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataSet GetSubDevice(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select Br_ID,Br_Name,Br_Logo,Br_Pwd,Br_Website,Br_DeviceID,Br_Remark,Br_SubDeviceID ");
            strSql.Append(" FROM Brand ");
            // A blank strWhere returns every row. Otherwise the text is appended after "where" as
            // given, so it must be a complete SQL condition. A null strWhere throws at Trim.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            return DeviceQuery(strSql.ToString());
        }

        /// <summary>
        /// 执行查询语句，返回DataSet
        /// </summary>
        /// <param name="SQLString">查询语句</param>
        /// <returns>DataSet</returns>
        public static DataSet DeviceQuery(string SQLString)
        {
            using (SqlConnection connection = new SqlConnection(connectionDeviceString))
            {
                DataSet ds = new DataSet();
                try
                {
                    connection.Open();
                    SqlDataAdapter command = new SqlDataAdapter(SQLString, connection);
                    // The result is a single table named "ds" inside the DataSet.
                    command.Fill(ds, "ds");
                }
                catch (SqlException ex)
                {
                    // Callers receive a plain Exception that holds only the SQL error message,
                    // without the SqlException type or its other details.
                    throw new Exception(ex.Message);
                }
                return ds;
            }
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public Models.Brand DataRowToModelDevice(DataRow row)
        {
            Models.Brand model = new Models.Brand();
            if (row != null)
            {
                // A NULL column comes back as DBNull, whose ToString is empty, so the empty-text
                // checks skip NULL values.
                if (row["Br_ID"] != null && row["Br_ID"].ToString() != "")
                {
                    model.Br_ID = new Guid(row["Br_ID"].ToString());
                }
                if (row["Br_Name"] != null)
                {
                    // Text columns have no empty check, so a NULL value becomes an empty string.
                    model.Br_Name = row["Br_Name"].ToString();
                }
                if (row["Br_Logo"] != null && row["Br_Logo"].ToString() != "")
                {
                    // The cast requires the column value to be binary.
                    model.Br_Logo = (byte[])row["Br_Logo"];
                }
                if (row["Br_Pwd"] != null)
                {
                    model.Br_Pwd = row["Br_Pwd"].ToString();
                }
                if (row["Br_Website"] != null)
                {
                    model.Br_Website = row["Br_Website"].ToString();
                }
                if (row["Br_DeviceID"] != null && row["Br_DeviceID"].ToString() != "")
                {
                    // int.Parse throws FormatException on text that is not an integer.
                    model.Br_DeviceID = int.Parse(row["Br_DeviceID"].ToString());
                }
                if (row["Br_Remark"] != null)
                {
                    model.Br_Remark = row["Br_Remark"].ToString();
                }
                if (row["Br_SubDeviceID"] != null && row["Br_SubDeviceID"].ToString() != "")
                {
                    model.Br_SubDeviceID = int.Parse(row["Br_SubDeviceID"].ToString());
                }
            }
            return model;
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public Models.Brand DataRowToDevice(DataRow row)
        {
            // Only Br_DeviceID is filled in, and a null row gives an empty model.
            Models.Brand model = new Models.Brand();
            if (row != null)
            {
                if (row["Br_DeviceID"] != null && row["Br_DeviceID"].ToString() != "")
                {
                    model.Br_DeviceID = int.Parse(row["Br_DeviceID"].ToString());
                }
            }
            return model;
        }
    }
}
