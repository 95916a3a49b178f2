/*
 * Queues a disk-cached GET to falafel/upgrades on the game server. The caller's options write
 * their arguments into the request and supply the group id and cache timeout, and the three
 * callbacks are handed to the queue unchanged.
 */
using System.Collections;
using KangaRequests;
using Kanga;

namespace FalafelRequests
{
	public static class Upgrades
	{
		public static void GetUpgrades(BaseOptions options, CacheSearchCriteria cacheSearch, System.Action<Hashtable> errorCallback, System.Action<ResponseObjectHandler> successCallback, System.Action<ResponseObjectHandler> cacheCallback)
		{
			Request request = new Request()
			{
				method = "GET",
				endpoint = "falafel/upgrades",
				cacheToDisk = true,
				hitCacheSearch = cacheSearch
			};
			
			options.UpdateArgs(request.requestData.args);
			
			string requestGroupId = options.requestGroupId;
			FalafelServer.Instance.QueueRequest(request, requestGroupId, errorCallback, successCallback, cacheCallback, options.cacheTimeOut);
		}
	}
}
