namespace MeltaRo.Utility
{
    using System.Data.OleDb;

	/// <summary>
	/// AccessOperator 的摘要说明。
	/// </summary>
	public class AccessOperator
	{
		public AccessOperator()
		{
		}
	}
}
