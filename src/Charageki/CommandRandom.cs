/*
 * Registers a random command that stores a whole number from 0 to 999 in the script variable
 * _RANDOM_NUMBER.
 */
using UnityEngine;

namespace Minerel.Charageki
{
	public class CommandRandom : MonoBehaviour
	{
		private const int randomMinimum = 0;
		private const int randomMaximum = 1000;
		
		private void Start()
		{
			Register (ScriptVM.GetInstance());
		}
		
		public void Register(ScriptVM vm)
		{
			vm.AddCommand("random" , delegate(string[] args, Program prog) 
			          {
				this.Execute();
			});
		}

		/// <summary>
		/// 乱数取得
		/// </summary>
		private void Execute()
		{
			// The int overload of Random.Range excludes its maximum, so 1000 is never produced.
			int value = Random.Range(randomMinimum, randomMaximum);
			CharagekiManager.VariableSetValue("_RANDOM_NUMBER", value, true);
		}
	}
}
