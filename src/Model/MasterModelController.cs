using System.Collections.Generic;

namespace Minerel.Model
{
	/// <summary>
	/// Holds one master table. The rows are loaded on first access and kept until Clear; Get finds
	/// a row by its RecordKey.
	/// </summary>
	public abstract class MasterModelController<TModel> where TModel : IMasterRecordKey
	{
		private List<TModel> objectList;

		private Dictionary<int, TModel> recordMap;

		/// <summary>
		/// The rows in stored order, or null when the table could not be loaded.
		/// </summary>
		public List<TModel> ObjectList
		{
			get
			{
				if(this.objectList == null)
					this.objectList = this.Load();

				return this.objectList;
			}
		}

		public bool IsNull
		{
			get { return this.ObjectList == null; }
		}

		protected abstract List<TModel> Load();

		/// <summary>
		/// The row with this key, or the default when there is none; of rows sharing a key the first
		/// wins.
		/// </summary>
		public TModel Get(int key)
		{
			if(this.recordMap == null)
			{
				List<TModel> list = this.ObjectList;

				if(list == null)
					return default(TModel);

				var map = new Dictionary<int, TModel>();

				foreach(TModel record in list)
				{
					if(record != null && !map.ContainsKey(record.RecordKey))
						map.Add(record.RecordKey, record);
				}

				this.recordMap = map;
			}

			TModel result;
			this.recordMap.TryGetValue(key, out result);
			return result;
		}

		public void Clear()
		{
			this.objectList = null;
			this.recordMap = null;
		}
	}
}
