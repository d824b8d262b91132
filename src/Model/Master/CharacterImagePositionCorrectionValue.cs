/*
 * Master record keyed by id that holds X/Y offset pairs for a character image under right, center
 * and left justification, plus a face cut-in center.
 */
using System;
using Minerel.Model;

namespace Minerel.Model.Master
{
	[Serializable]
	public class CharacterImagePositionCorrectionValue : IMasterRecordKey
	{
		public int id;
		public int rightJustificationX;
		public int rightJustificationY;
		public int centerJustificationX;
		public int centerJustificationY;
		public int leftJustificationX;
		public int leftJustificationY;
		public int faceCutinCenterX;
		public int faceCutinCenterY;
		
		#region IMasterRecordKey
		public int RecordKey { get { return id; } }
		#endregion
	}
}
