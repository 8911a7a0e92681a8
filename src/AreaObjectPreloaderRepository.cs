/*
 * Tracks area preloaders and reports whether all of them have finished. The extension method polls
 * that check once per frame until it passes.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using System;

namespace Gardador.SBW
{
	public static class AreaObjectPreloaderRepositoryExtension
	{
		public static async UniTask WaitLoadComplete(this IAreaObjectPreloaderRepository areaPreloaderRepository)
		{
			while (!areaPreloaderRepository.IsAllPreLoadComplete())
			{
				await UniTask.DelayFrame(1);
			}
		}
	}

	public class AreaObjectPreloaderRepository : IAreaObjectPreloaderRepository, IDisposable
	{
		List<IAreaObjectPreloader> loaders = new List<IAreaObjectPreloader>();

		public void Add(IAreaObjectPreloader preloader)
		{
			loaders.Add(preloader);
		}

		public void Remove(IAreaObjectPreloader preloader)
		{
			loaders.Remove(preloader);
		}

		public void Dispose()
		{
			loaders.Clear();
		}

		public bool IsAllPreLoadComplete()
		{
			// An empty list counts as complete, so waiting returns at once when no preloader is
			// registered.
			foreach (var loader in loaders)
			{
				if (!loader.IsLoadComplete())
				{
					return false;
				}
			}
			return true;
		}
	}
}
