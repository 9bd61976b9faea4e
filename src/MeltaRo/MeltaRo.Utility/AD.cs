/*
 * ADDetails holds one AD table row, and ADDB reads and writes that table through OleDb. Methods
 * that return a reader open the connection and use CommandBehavior.CloseConnection, so the caller
 * must close the reader to release the connection. The other methods manage their own connection.
 * Name and Content go in as positional ? parameters, while numeric values are placed directly into
 * the SQL text.
 */
namespace MeltaRo.Utility
{
	using System.Data;
    using System.Data.OleDb;

	/// <summary>
	/// 广告实体类
	/// </summary>
	
	public class ADDetails
	{
        /// <summary>
        /// 广告ID
        /// </summary>
        public int ADID;

        /// <summary>
        /// 广告名称
        /// </summary>
        public string Name;

        /// <summary>
        /// 广告内容
        /// </summary>
        public string Content;

        /// <summary>
        /// 广告宽度
        /// </summary>
        public int ADWidth;

        /// <summary>
        /// 广告高度
        /// </summary>
        public int ADHight;

        /// <summary>
        /// Y轴距离
        /// </summary>
        public int ADTop;

        /// <summary>
        /// X轴距离
        /// </summary>
        public int ADLeft;

        /// <summary>
        /// 是否开启广告
        /// </summary>
        public bool IsOpen;

        /// <summary>
        /// 广告类型
        /// </summary>
        public int  AdType;

     
	}

	/// <summary>
	/// 广告数据库处理
	/// </summary>
	public class ADDB
	{
        /// <summary>
        /// 得到所有广告
        /// </summary>
        /// <returns></returns>
        public OleDbDataReader GetAllADs()
        {
            //建立数据库连接对象cnn,并赋予连接字符串
            OleDbConnection cnn = new OleDbConnection(ConnectionString.GetConnectionString());
            //建立SQL命令对象cmd,并赋予SQL命令和连接对象
            OleDbCommand cmd = new OleDbCommand("SELECT * FROM AD ORDER BY ADID", cnn);
            cnn.Open();
            // Closing the returned reader also closes cnn.
            return cmd.ExecuteReader(CommandBehavior.CloseConnection);
        }
        /// <summary>
        /// GetADs(8) runs "SELECT * FROM AD WHERE AdType = 8 ORDER BY ADID", so the first row read
        /// has the lowest ADID.
        /// </summary>
        public OleDbDataReader  GetADs(int type)
        {
            //建立数据库连接对象cnn,并赋予连接字符串
            OleDbConnection cnn = new OleDbConnection(ConnectionString.GetConnectionString());
            //建立SQL命令对象cmd,并赋予SQL命令和连接对象
            OleDbCommand cmd = new OleDbCommand("SELECT * FROM AD WHERE AdType = " + type + " ORDER BY ADID", cnn);
         
            cnn.Open();
            return cmd.ExecuteReader(CommandBehavior.CloseConnection);
        }

         public OleDbDataReader  GetADs(int type,bool isOpen)
        {
            OleDbConnection cnn = new OleDbConnection(ConnectionString.GetConnectionString());
            // The flag is written as a number: (3, true) produces "AdType = 3 AND IsOpen = 1".
            OleDbCommand cmd = new OleDbCommand("SELECT * FROM AD WHERE AdType = " + type + " AND IsOpen = "+(isOpen ?1:0)+ " ORDER BY ADID", cnn);
            cnn.Open();
            return cmd.ExecuteReader(CommandBehavior.CloseConnection);
        }
        /// <summary>
        /// 根据广告aDID得到此广告详细信息
        /// </summary>
        /// <param name="aDID">广告id</param>
        /// <returns></returns>
        public ADDetails GetADDetails(int aDID)
        {
            OleDbConnection cnn = new OleDbConnection(ConnectionString.GetConnectionString());
            // The explicit column list fixes the ordinals 0–8 that the reads below depend on.
            OleDbCommand cmd = new OleDbCommand("SELECT ADID,[Name],Content,ADWidth,ADHight,ADTop,ADLeft,IsOpen,AdType FROM AD WHERE ADID =" + aDID, cnn);         
            cnn.Open();
            OleDbDataReader rdr = cmd.ExecuteReader();
            ADDetails aDDetails = new ADDetails();
            // With no matching row, the object comes back with defaults: ADID 0, null strings,
            // zeros and false.
            if (rdr.HasRows)
            {
                rdr.Read();
                aDDetails.ADID = aDID;
                aDDetails.Name = rdr.GetString(1);
                aDDetails.Content = rdr.GetString(2);
                aDDetails.ADWidth = rdr.GetInt32(3);
                aDDetails.ADHight = rdr.GetInt32(4);
                aDDetails.ADTop = rdr.GetInt32(5);
                aDDetails.ADLeft = rdr.GetInt32(6);
                // The value is compared as text, so only a stored value rendering as "1" gives
                // true.
                aDDetails.IsOpen = rdr.GetValue(7).ToString() == "1" ? true : false;
                aDDetails.AdType = rdr.GetInt32(8);
            }
            cnn.Close();
            return aDDetails;
        }

        /// <summary>
        /// 增加广告，返回增加AD的ID，出错返回-1
        /// </summary>
        /// <param name="name">广告名称</param>		
        /// <param name="content">广告内容</param>		
        /// <param name="aDWidth">广告宽度</param>		
        /// <param name="aDHight">广告高度</param>		
        /// <param name="aDTop">Y轴距离</param>		
        /// <param name="aDLeft">X轴距离</param>		
        /// <param name="isOpen">是否开启广告</param>
        /// <returns></returns> 
        public int AddAD(string name, string content, int aDWidth, int aDHight, int aDTop, int aDLeft, bool isOpen,int adType)
        {
            OleDbConnection cnn = new OleDbConnection(ConnectionString.GetConnectionString());
            cnn.Open();
            // The next ID is the current maximum plus one. With a maximum of 7 it is 8, and an
            // empty table gives DBNull, whose text is "", so the ID becomes 1.
            OleDbCommand cmdPK = new OleDbCommand("SELECT Max(ADID) + 1 FROM AD", cnn);
            string adid = cmdPK.ExecuteScalar().ToString();
            int i = int.Parse(adid == "" ? "1" : adid);
            OleDbCommand cmd = new OleDbCommand("INSERT INTO AD (ADID,[Name],Content,ADWidth,ADHight,ADTop,ADLeft,IsOpen,AdType) VALUES ("
                + i + ",?,?," + aDWidth + "," + aDHight + "," + aDTop + "," + aDLeft + "," + (isOpen ? "1" : "0") + "," + adType + ")", cnn);
            // OleDb binds ? placeholders by position, not name, so these two Adds must stay in the
            // same order as the placeholders.
            cmd.Parameters.AddWithValue("@Name", name);
            cmd.Parameters.AddWithValue("@Content", content);
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch
            {
                // On failure the method reports -1 instead of the ID; the finally block closes the
                // connection either way.
                i = -1;
            }
            finally
            {
                cnn.Close();
            }
            // The cache file is refreshed even when the insert failed.
            ConfigDB confDB = new ConfigDB();//更新广告层缓存
            confDB.UpdateCacheFile("allpages.txt");
            return i;
        }

        /// <summary>
        /// 通过广告编号修改广告，有错返回-1
        /// </summary>
        /// <param name="aDID">广告编号</param>
        /// <param name="name">广告名称</param>
        /// <param name="content">广告内容</param>
        /// <param name="aDWidth">广告宽度</param>
        /// <param name="aDHight">广告高度</param>
        /// <param name="aDTop">y轴距离</param>
        /// <param name="aDLeft">x轴距离</param>
        /// <param name="isOpen">是否启用</param>
        /// <returns></returns>
        public int UpdateAD(int aDID, string name, string content, int aDWidth, int aDHight, int aDTop, int aDLeft, bool isOpen)
        {
            OleDbConnection cnn = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand cmd = new OleDbCommand("UPDATE AD SET [Name] = ?,Content = ?"
                + ",ADWidth = " + aDWidth + ",ADHight = " + aDHight + ",ADTop = " + aDTop + ",ADLeft = " + aDLeft + ",IsOpen = " + (isOpen ? "1" : "0")
                + " WHERE ADID = " + aDID, cnn);
            cmd.Parameters.AddWithValue("@Name", name);
            cmd.Parameters.AddWithValue("@Content", content);

            // The method returns the affected row count: 0 when no row has this ADID, -1 when the
            // command throws. AdType is never changed here.
            int i=0;

            try
            {
                cnn.Open();
                i = cmd.ExecuteNonQuery();
            }
            catch
            {
                i = -1;
            }
            finally
            {
                cnn.Close();
            }

            return i;
        }

        /// <summary>
        /// 通过编号删除广告
        /// </summary>
        /// <param name="aDID">广告</param>
        public int DeleteAD(int aDID)
        {
            OleDbConnection cnn = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand cmd = new OleDbCommand("DELETE FROM AD WHERE ADID = " + aDID, cnn);
            // Returns 0 when no row matched and -1 when the command throws.
            int i = 0;
            try
            {
                cnn.Open();
                i = cmd.ExecuteNonQuery();
            }
            catch
            {
                i = -1;
            }
            finally
            {
                cnn.Close();
            }
            return i;
        }

        /// <summary>
        /// 改变项目是否开启状态
        /// </summary>
        /// <param name="adID">项目ID</param>
        /// <param name="newStatus">新状态</param>
        public void ChangeInNavStatus(int adID, int newStatus)
        {
            // newStatus is written as given. This method does not catch exceptions and returns no
            // count.
            OleDbConnection cnn = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand cmd = new OleDbCommand("UPDATE AD SET IsOpen =" + newStatus + " WHERE ADID = " + adID, cnn);
            cnn.Open();
            cmd.ExecuteNonQuery();
            cnn.Close();
        }
	}
}
