// Stand-in for the PoolManager plug-in: the pools by name (a pool adds itself when it wakes).
using System.Collections.Generic;

namespace PathologicalGames
{
	public class SpawnPoolsDict
	{
		private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

		public SpawnPool this[string poolName]
		{
			get { return pools[poolName]; }
		}

		public void Add(SpawnPool pool)
		{
			pools[pool.poolName] = pool;
		}

		public void Remove(SpawnPool pool)
		{
			SpawnPool current;
			if (pools.TryGetValue(pool.poolName, out current) && current == pool)
			{
				pools.Remove(pool.poolName);
			}
		}
	}
}
