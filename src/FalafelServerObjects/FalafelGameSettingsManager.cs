namespace FalafelServerObjects
{
	/// <summary>
	/// Gives the game settings the server last sent.
	/// </summary>
	public class FalafelGameSettingsManager
	{
		public static FalafelGameSettingsManager Instance { get; } = new FalafelGameSettingsManager();

		public FalafelGameSettings GetGameSettings()
		{
			return (FalafelGameSettings)FalafelServer.Instance.GetGameSettings();
		}
	}
}
