/*
 * The contract for a save section. initParameters sets defaults (it does nothing unless
 * overridden), getDictionaryObjects exports the values as a key-to-object map, and
 * setDictionaryObjects reads such a map back.
 */
using System.Collections.Generic;

namespace Obnedor
{
	public abstract class SaveDataBase
	{
		protected SaveDataBase()
		{
		}

		public abstract Dictionary<string, object> getDictionaryObjects();

		public abstract void setDictionaryObjects(Dictionary<string, object> dic);

		public virtual void initParameters()
		{
		}
	}
}
