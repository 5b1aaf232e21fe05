namespace Schema.Enums
{
	public class GuildGrade
	{
		/// <summary>
		/// Aliases share a value, so ToString on a shared value may print any of its aliases.
		/// </summary>
		public enum Type
		{
			None = 0,
			Master = 1,
			Leader = Master,
			MASTER = Master,
			Employee = 2,
			DeputyMaster = Employee,
			SUBMASTER = Employee,
			Officer = Employee,
			Management = Employee,
			VipGuildMember = 3,
			Commander = VipGuildMember,
			NormalGuildMember = 4,
			Member = 5,
			NewGuildMember = Member,
			Request = 6,
		}
	}
}
