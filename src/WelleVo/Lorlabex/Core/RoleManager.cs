using System.Linq;
using WelleVo.Lorlabex.CoreUI.Scripts;

namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// The role the player plays with (GamePrefs' role, one of the bought roles) and its skill:
	/// role 1 paints like the paintbrush, role 2 empties like the bucket, role 3 clears like the rotor.
	/// </summary>
	public class RoleManager
	{
		private static RoleManager _instance;

		public static RoleManager Instance
		{
			get { return _instance ?? (_instance = new RoleManager()); }
		}

		/// <summary>
		/// True when the chosen role is one the player has bought; only then does the power bar fill.
		/// </summary>
		public bool IsRoleUnlocked()
		{
			string role = GamePrefs.GetRole().ToString();
			return GamePrefs.GetBoughtRoles().Split(',').Contains(role);
		}

		/// <summary>
		/// Uses the chosen role's skill on the level being played: it works like its booster but
		/// spends none.
		/// </summary>
		public void UseSkillProp()
		{
			BoosterManagerUi boosters = LevelManager.Instance.CurrentBoosterManagerUi;
			switch (GamePrefs.GetRole())
			{
				case 1:
					boosters.UseShinSkill();
					break;
				case 2:
					boosters.UseNeneSkill();
					break;
				case 3:
					boosters.UseKazamaSkill();
					break;
			}
		}
	}
}
