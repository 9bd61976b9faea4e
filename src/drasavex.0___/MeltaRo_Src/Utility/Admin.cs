using System.Data.OleDb;
namespace MeltaRo.Utility
{
	/// <summary>
	/// Admin 的摘要说明。
	/// </summary>
	public class AdminDetails
	{
        /// <summary>
        /// 管理员编号
        /// </summary>
        public int AdminID;

        /// <summary>
        /// 管理员级别
        /// </summary>
        public int Flag;

        /// <summary>
        /// 此管理员具有的权限
        /// </summary>
        public string Power;

        /// <summary>
        /// 此管理员对应的会员编号
        /// </summary>
        public int MemberID;

	}
}
