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
					base.AddMapping<float>("movementDegrees", () => this.movementDegrees, false);
				}
			}

			public ulong cost;
			public Parameters parameters = new Parameters();

			protected override void AddMappings()
			{
				base.AddMapping<ulong>("cost", () => this.cost, false);
				base.AddMapping<Parameters>("parameters", () => this.parameters, false);
			}
		}

		public string upgradeType;
		public UpgradeLevel[] levels = new UpgradeLevel[0];

		protected override void AddMappings()
		{
			base.AddMapping<string>("upgradeType", () => this.upgradeType, false);
			base.AddMapping<UpgradeLevel[]>("levels", () => this.levels, false);
		}
	}
}
