using Kanga;

namespace FalafelServerObjects
{
	/// <summary>
	/// One upgrade from the server's "falafel_upgrade" objects: its type name and its levels, the first
	/// being level 1. A level's cost is the price of reaching it from the level below.
	/// </summary>
	public class FalafelUpgrade : ServerObjectBase
	{
		public class UpgradeLevel : ServerObjectBase
		{
			public class Parameters : ServerObjectBase
			{
				public float movementDegrees;

				protected override void AddMappings()
				{
					AddMapping<float>("movementDegrees", () => movementDegrees, false);
				}
			}

			public ulong cost;
			public Parameters parameters = new Parameters();

			protected override void AddMappings()
			{
				AddMapping<ulong>("cost", () => cost, false);
				AddMapping<Parameters>("parameters", () => parameters, false);
			}
		}

		public string upgradeType;
		public UpgradeLevel[] levels = new UpgradeLevel[0];

		protected override void AddMappings()
		{
			AddMapping<string>("upgradeType", () => upgradeType, false);
			AddMapping<UpgradeLevel[]>("levels", () => levels, false);
		}
	}
}
