namespace Minerel.Charageki {
	/// <summary>
	/// 選択肢の既定プレハブのスクリプト. CharagekiSelector と同じく動き、同じインスタンス(I)を使う.
	/// </summary>
	public class CharagekiSelectorDefault : CharagekiSelector {
	}
}
