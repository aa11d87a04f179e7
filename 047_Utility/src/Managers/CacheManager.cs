/*
 * Keeps one in-memory cache per application id in a static dictionary, and GetCacheModel returns
 * the model for an id, creating it on the first request. Each CacheModel builds its own
 * MemoryCache on first use. It records in StoredKeys every key written through Set, and Clear,
 * RemoveAll and ContainsKey work from that list rather than from the cache. Entries use sliding
 * expiration, so a key can stay listed after the cache has dropped its value. Cache operations
 * report failures as a Status.Result instead of throwing.
 */
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Utility.Managers
{
    public class CacheManager
    {
        /// <summary>
        /// Null until Caches is first read, which creates the dictionary.
        /// </summary>
        private static Dictionary<string, CacheModel> m_cCaches;

        public static Dictionary<string, CacheModel> Caches
        {
            get
            {
                if (m_cCaches == null)
                {
                    m_cCaches = new Dictionary<string, CacheModel>();
                }

                return m_cCaches;
            }
        }

        /// <summary>
        /// Returns the existing model for the id, or creates and registers a new one. Repeated
        /// calls with the same id therefore share one cache and one key list.
        /// </summary>
        public static CacheModel GetCacheModel(string csAppId)
        {
            if (Caches.ContainsKey(csAppId))
            {
                return Caches[csAppId];
            }

            var cCacheModel = new CacheModel(csAppId);
            Caches.Add(csAppId, cCacheModel);

            return cCacheModel;
        }


        public class CacheModel
        {

            /// <summary>
            /// Sliding expiration used by the two-argument Set; each access within 240 minutes
            /// pushes expiry forward again.
            /// </summary>
            public const int DEFAULT_CACHE_EXPIRATION_MINUTES = 240;

            public CacheModel(string csAppId)
            {
                this.AppId = csAppId;
            }

            /// <summary>
            /// Holds keys written through Set, without duplicates. The cache does not update this
            /// list when it evicts an entry, so a listed key may no longer have a value.
            /// </summary>
            public List<string> StoredKeys { get; private set; } = new List<string>();

            private MemoryCache m_cCache;

            /// <summary>
            /// Created on first access with default options; each CacheModel owns a separate
            /// MemoryCache.
            /// </summary>
            public MemoryCache Cache
            {
                get
                {
                    if (m_cCache == null)
                    {
                        //based on ASP.NET Core 2.0 guidance regarding the potential for memory leaks if options are not specified
                        var cOption = new MemoryCacheOptions();
                        this.m_cCache = new MemoryCache(cOption);
                    }

                    return m_cCache;
                }
            }

            public string AppId { get; private set; }


            /// <summary>
            /// An empty or null key returns INVALID_PARAMETER without touching the cache. A zero or
            /// negative expiration throws in the SlidingExpiration setter and comes back as an
            /// ERROR result.
            /// </summary>
            public Status.Result Set<T>(string csKey, T cObject, TimeSpan cExpiration)
            {

                if (string.IsNullOrEmpty(csKey))
                {
                    return new Status.Result(Status.eStatus.INVALID_PARAMETER);
                }

                try
                {
                    // The entry is committed to the cache when the using block disposes it, so
                    // Value and SlidingExpiration have to be set inside the block.
                    using (var cEntry = this.Cache.CreateEntry(csKey))
                    {
                        cEntry.Value = cObject;
                        cEntry.SlidingExpiration = cExpiration;
                    }

                    if (!StoredKeys.Contains(csKey))
                    {
                        StoredKeys.Add(csKey);
                    }

                    // The parameterless Result leaves Status at SUCCESS, the enum's zero value.
                    return new Status.Result();
                }
                catch (Exception ex)
                {
                    return new Status.Result(ex);
                }

            }

            public Status.Result Set<T>(string csKey, T cObject)
            {
                TimeSpan cExpiraton = new TimeSpan(0, CacheModel.DEFAULT_CACHE_EXPIRATION_MINUTES, 0);
                return this.Set(csKey, cObject, cExpiraton);
            }

            /// <summary>
            /// On a miss this returns NO_ITEM_FIND and leaves cObject at default(T). An empty key
            /// returns INVALID_PARAMETER.
            /// </summary>
            public Status.Result Get<T>(string csKey, out T cObject)
            {
                cObject = default(T);

                try
                {
                    if (string.IsNullOrEmpty(csKey))
                    {
                        return new Status.Result(Status.eStatus.INVALID_PARAMETER);
                    }

                    bool bFindObject = this.Cache.TryGetValue(csKey, out cObject);
                    if (!bFindObject)
                    {
                        return new Status.Result(Status.eStatus.NO_ITEM_FIND);
                    }

                    return new Status.Result(Status.eStatus.SUCCESS);

                }
                catch (Exception ex)
                {
                    return new Status.Result(ex);
                }
            }

            /// <summary>
            /// Removing a key that is absent from the cache is not an error. A null key throws
            /// inside the try and is returned as an ERROR result.
            /// </summary>
            public Status.Result Remove(string csKey)
            {

                try
                {
                    this.Cache.Remove(csKey);

                    if (StoredKeys.Contains(csKey))
                    {
                        StoredKeys.Remove(csKey);
                    }

                    return new Status.Result();
                }
                catch (Exception ex)
                {
                    return new Status.Result(ex);
                }

            }

            /// <summary>
            /// Removes only keys recorded in StoredKeys, so entries added through the Cache
            /// property directly stay in place.
            /// </summary>
            public Status.Result Clear()
            {
                try
                {
                    foreach (var csKey in StoredKeys)
                    {
                        this.Cache.Remove(csKey);
                    }

                    StoredKeys.Clear();

                    return new Status.Result();
                }
                catch (Exception ex)
                {
                    return new Status.Result(ex);
                }
            }

            /// <summary>
            /// Loops over a copy, because Remove deletes from StoredKeys during the loop. With keys
            /// "user_1", "order_1" and "user_2" and prefix "user_", the two user keys go. A null
            /// prefix throws on the first StartsWith and returns an ERROR result.
            /// </summary>
            public Status.Result RemoveAll(string csKeyPrefix)
            {
                try
                {
                    foreach (var csKey in StoredKeys.ToList())
                    {
                        if (csKey.StartsWith(csKeyPrefix))
                        {
                            Status.Result cStatus = this.Remove(csKey);

                            if (cStatus.Status == Status.eStatus.SUCCESS)
                            {
                                StoredKeys.Remove(csKey);
                            }
                        }


                    }

                    return new Status.Result();
                }
                catch (Exception ex)
                {
                    return new Status.Result(ex);
                }
            }

            /// <summary>
            /// Checks the recorded key list only, so it can report true for an entry the cache has
            /// already expired.
            /// </summary>
            public bool ContainsKey(string csKey)
            {
                return StoredKeys.Any(p => p == csKey);
            }

        }

    }



}
