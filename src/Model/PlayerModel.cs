/*
 * Base for the player data stores. Each controller keeps one reference, swapped by Set or Clear.
 * ObserveDataChanged uses UniRx to poll that reference and emits when a different object is set;
 * edits inside the object do not emit.
 */
using System;
using UniRx;

namespace Minerel.Model
{
	public abstract class PlayerModel
	{
	}

	public abstract class PlayerModelController<Type> where Type : PlayerModel
	{
		protected Type _data;

		protected PlayerModelController() {}

		public Type Get { get { return _data; } }

		public IObservable<Type> ObserveDataChanged()
		{
			return this.ObserveEveryValueChanged(a => a._data);
		}

		public void Set(Type data)
		{
			_data = data;
		}

		public void Clear()
		{
			_data = null;
		}

		public virtual bool IsNull()
		{
			return _data == null;
		}
	}
}
