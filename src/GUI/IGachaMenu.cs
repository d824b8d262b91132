namespace Minerel.GUI
{
	/// <summary>
	/// The menu of one gacha banner (ticket only, limited or normal), filled from its gacha.
	/// </summary>
	public interface IGachaMenu
	{
		void SetGacha(Model.Gacha gacha);
	}
}
