/// <summary>
/// Implementers turn their state into a string and restore it from a version number and a string.
/// </summary>
public interface ISaveGameData
{
	string GetSaveGameData();
	void LoadSaveGameData(int versionNumber, string dataString);
}
