/*
 * Loads master records of TModel from a container asset through ResourceManager and enumerates
 * them. Subclasses override ResourcePath, AssetPath derives the asset name from it, and Load turns
 * the container's array into the list the base controller keeps.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Minerel.Model
{
	using Manager;
	using Model.Master;

	public class SOTableController<TModel, TContainer> : MasterModelController<TModel>, IEnumerable, IEnumerable<TModel>
		where TModel : IMasterRecordKey
		where TContainer : ArrayContainer<TModel>
	{
		protected virtual string ResourcePath
		{
			get { return string.Empty; }
		}

		protected string AssetPath
		{
			get
			{
				if(string.IsNullOrEmpty(this.ResourcePath))
					return null;

				// For ResourcePath "Master/SuccessMatch", the last segment is "SuccessMatch",
				// lowercasing its first letter gives "successMatch", and the result is
				// "Master/SuccessMatch/successMatchTable".
				string className = this.ResourcePath.Substring(this.ResourcePath.LastIndexOf('/') + 1);
				string fileName = className.Substring(0, 1).ToLower() + className.Substring(1);

				return this.ResourcePath + "/" + fileName + "Table";
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		protected override List<TModel> Load()
		{
			string path = this.AssetPath;

			// With no path set, Load returns null without logging; only a missing container or a
			// null array is logged as an error.
			if(string.IsNullOrEmpty(path))
				return null;

			TContainer container = ResourceManager.I.LoadObject<TContainer>(path);

			if(container == null)
			{
				Debug.LogErrorFormat("[{0}] マスターデータコンテナを読み込めませんでした。", this.GetType().Name);
				return null;
			}

			if(container.ObjectArray == null)
			{
				Debug.LogErrorFormat("[{0}] マスターのコンテナが空です。", this.GetType().Name);
				return null;
			}

			return container.ObjectArray.ToList();
		}

		public virtual void Reset()
		{
			this.Clear();

			Debug.LogFormat("[{0}] マスターデータをリセットしました。", this.GetType().Name);
		}

		public IEnumerator<TModel> GetEnumerator()
		{
			// Reads ObjectList by index on each step, so it sees the list as it is at the time of
			// enumeration.
			for(int i = 0; i < this.ObjectList.Count; ++i)
				yield return this.ObjectList[i];
		}
	}
}
