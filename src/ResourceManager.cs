/*
 * Downloads and tracks Unity asset bundles served from a remote directory. At startup a static
 * hook picks the directory and starts RefreshMainBundleAsync. That method fetches a hash and
 * re-downloads the compressed catalog cached under persistentDataPath when the hash differs. It
 * then reads the catalog into an asset-path-to-bundle map and reads the main bundle's manifest for
 * each bundle's hash and dependencies. Loading methods wait on isCatalogLoaded, then
 * LoadBundleInternal loads dependencies before the bundle itself through Unity's versioned cache.
 * Both dictionaries share BundleData instances, so a bundle loaded for one asset serves every
 * asset path that maps to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.IO.Compression;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class ResourceManager : MonoSingletonDontDestroyed<ResourceManager>
{
	public const string CDNUrl1 = "http://cdn-test.example/TestCDN/DarkInternal/";

	public const string CDNUrl2 = "http://develop.example/resources/web/assetBundle/";

	public const string CDNUrl3 = "http://develop.example/dev_judge/resources/web/assetBundle/";

	private bool isCatalogLoading;

	private bool isCatalogLoaded;

	/// <summary>
	/// Starts at 0, then after the hash check holds the hash read from the cached catalog file, or
	/// null when that file was missing, too short or unreadable.
	/// </summary>
	private uint? localHash = 0u;

	/// <summary>
	/// Holds the value parsed from the .hash response, or 0 when the response text is not a valid
	/// uint.
	/// </summary>
	private uint serverHash;

	public string BaseURL = string.Empty;

	/// <summary>
	/// Prepended to every path given to the asset and scene methods, because catalog keys and scene
	/// names are stored with it.
	/// </summary>
	private readonly string loadPathPrefix = "Assets/Bundles/";

	private string bundleUrl = string.Empty;

	private string directoryUrl = string.Empty;

	/// <summary>
	/// Maps full asset paths, compared case-insensitively, to the bundle that holds them; many keys
	/// point at the same BundleData.
	/// </summary>
	private Dictionary<string, BundleData> assetCatalog = new Dictionary<string, BundleData>(4096, StringComparer.OrdinalIgnoreCase);

	/// <summary>
	/// Keyed by bundle name; entries are only ever added through GetOrCreateBundleData, so each
	/// name has exactly one BundleData.
	/// </summary>
	private Dictionary<string, BundleData> bundleCatalog = new Dictionary<string, BundleData>(32, StringComparer.OrdinalIgnoreCase);

	public string URL
	{
		get
		{
			return directoryUrl;
		}
		// Strips one trailing slash, then builds the main bundle URL by repeating the last path
		// segment: "root/android/" gives directoryUrl "root/android" and bundleUrl
		// "root/android/android". With no slash at all, LastIndexOf returns -1 and the whole value
		// is repeated.
		set
		{
			if (value.EndsWith("/"))
			{
				directoryUrl = value.Substring(0, value.LastIndexOf("/"));
			}
			else
			{
				directoryUrl = value;
			}
			bundleUrl = directoryUrl + "/" + directoryUrl.Substring(directoryUrl.LastIndexOf("/") + 1);
		}
	}

	public bool IsCatalogLoaded => isCatalogLoaded;

	/// <summary>
	/// True when the hashes differ or no cached hash was read; a null localHash never equals a
	/// uint, so the first comparison already covers that case.
	/// </summary>
	public bool IsNewUpdate => localHash != serverHash || !localHash.HasValue;

	public uint latestHash => serverHash;

	/// <summary>
	/// Runs once when the runtime loads and chooses the bundle root by
	/// Setting.instance.isCheckVersion with "android" appended. URL must be set before
	/// RefreshMainBundle, because the setter is what fills bundleUrl and directoryUrl.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	private static void OnRuntimeInitialize()
	{
		if (PlayerPrefs.GetString("DARK_CDN_URL", string.Empty).Length > 0)
		{
			if (Setting.instance.isCheckVersion)
			{
				MonoSingletonDontDestroyed<ResourceManager>.Instance.URL = SB.Str("http://develop.example/dev_judge/resources/web/assetBundle/", "android");
				MonoSingletonDontDestroyed<ResourceManager>.Instance.BaseURL = "http://develop.example/dev_judge/resources/web/assetBundle/";
			}
			else
			{
				MonoSingletonDontDestroyed<ResourceManager>.Instance.URL = SB.Str("https://cdn.example/product/resources/web/assetBundle/", "android");
				MonoSingletonDontDestroyed<ResourceManager>.Instance.BaseURL = "https://cdn.example/product/resources/web/assetBundle/";
			}
		}
		else if (Setting.instance.isCheckVersion)
		{
			MonoSingletonDontDestroyed<ResourceManager>.Instance.URL = SB.Str("http://develop.example/dev_judge/resources/web/assetBundle/", "android");
			MonoSingletonDontDestroyed<ResourceManager>.Instance.BaseURL = "http://develop.example/dev_judge/resources/web/assetBundle/";
		}
		else
		{
			MonoSingletonDontDestroyed<ResourceManager>.Instance.URL = SB.Str("https://cdn.example/product/resources/web/assetBundle/", "android");
			MonoSingletonDontDestroyed<ResourceManager>.Instance.BaseURL = "https://cdn.example/product/resources/web/assetBundle/";
		}
		MonoSingletonDontDestroyed<ResourceManager>.Instance.RefreshMainBundle();
	}

	/// <summary>
	/// Unloads bundles without destroying objects already taken from them. A BundleData can be
	/// reached from both dictionaries, and a second Unload does nothing because the first one sets
	/// AssetBundle to null.
	/// </summary>
	public override void OnDestroy()
	{
		foreach (KeyValuePair<string, BundleData> item in assetCatalog.GCFreeIterator())
		{
			item.Value.Unload();
		}
		assetCatalog.Clear();
		foreach (KeyValuePair<string, BundleData> item2 in bundleCatalog.GCFreeIterator())
		{
			item2.Value.Unload();
		}
		bundleCatalog.Clear();
	}

	public void RefreshMainBundle()
	{
		StartCoroutine(RefreshMainBundleAsync());
	}

	public IEnumerator RefreshMainBundleAsync()
	{
		// Only one refresh runs at a time; every exit path below resets isCatalogLoading so a
		// later call can retry.
		if (isCatalogLoading)
		{
			yield break;
		}
		isCatalogLoading = true;
		// Later steps query Caching.IsVersionCached, so this waits until Unity's cache reports
		// ready.
		while (!UnityEngine.Caching.ready)
		{
			yield return null;
		}
		// Seconds since the Unix epoch, appended after "?t" so each call uses a different request
		// URL.
		string timeStamp = GetTimestamp().ToString();
		string catalogFilePath = Path.Combine(Application.persistentDataPath, "catalog.dat");
		using (UnityWebRequest hashRequest = UnityWebRequest.Get(bundleUrl + ".hash?t" + timeStamp))
		{
			hashRequest.Send();
			while (!hashRequest.isDone)
			{
				yield return null;
			}
			if (hashRequest.error != null)
			{
				Debug.LogErrorFormat(this, "ResourceManager: Catalog hash request failed (message={0})", hashRequest.error);
				isCatalogLoading = false;
				yield break;
			}
			uint newHash = 0u;
			uint? latestHash = null;
			// Reads only the header hash of the cached catalog. A file under 8 bytes is skipped,
			// and any read or decompress exception deletes the file so the catalog is fetched
			// again.
			if (File.Exists(catalogFilePath))
			{
				try
				{
					using FileStream fileStream = new FileStream(catalogFilePath, FileMode.Open, FileAccess.Read);
					if (fileStream.Length >= 8)
					{
						using DeflateStream stream = new DeflateStream(fileStream, CompressionMode.Decompress);
						using BinaryReader binaryReader = new BinaryReader(stream);
						// The decompressed data must start with this fixed marker; otherwise
						// latestHash stays null and forces a download.
						if (binaryReader.ReadInt32() == 305419896)
						{
							latestHash = binaryReader.ReadUInt32();
						}
					}
				}
				catch (Exception)
				{
					File.Delete(catalogFilePath);
				}
			}
			// Re-downloads when the response is not a uint, no cached hash exists, or the two
			// differ. With a cached 42, a server "42" skips the download, while "43" downloads and
			// overwrites the file.
			if (!uint.TryParse(hashRequest.downloadHandler.text, out newHash) || !latestHash.HasValue || newHash != latestHash.Value)
			{
				using (UnityWebRequest catalogRequest = UnityWebRequest.Get(bundleUrl + ".catalog?t" + timeStamp))
				{
					catalogRequest.Send();
					while (!catalogRequest.isDone)
					{
						yield return null;
					}
					if (catalogRequest.error != null)
					{
						Debug.LogErrorFormat(this, "ResourceManager: Catalog request failed (message={0})", catalogRequest.error);
						isCatalogLoading = false;
						yield break;
					}
					using FileStream catalogFile = new FileStream(catalogFilePath, FileMode.Create, FileAccess.Write);
					catalogFile.Write(catalogRequest.downloadHandler.data, 0, catalogRequest.downloadHandler.data.Length);
				}
			}
			localHash = latestHash;
			serverHash = newHash;
		}
		// Without a catalog file this step is skipped and assetCatalog stays empty, so asset
		// lookups later return null while bundles still get manifest data.
		if (File.Exists(catalogFilePath))
		{
			try
			{
				using (FileStream catalogFile = new FileStream(catalogFilePath, FileMode.Open, FileAccess.Read))
				{
					using (DeflateStream deflateStream = new DeflateStream(catalogFile, CompressionMode.Decompress))
					{
						using (BinaryReader reader = new BinaryReader(deflateStream))
						{
							// After decompression the layout is: marker int, hash uint, bundle
							// count, then for each bundle its name, size, asset count and that
							// many asset paths.
							if (catalogFile.Length < 8 || reader.ReadInt32() != 305419896)
							{
								Debug.LogError("ResourceManager: Catalog load failed (message=Inner data is corrupted)", this);
								isCatalogLoading = false;
								yield break;
							}
							reader.ReadUInt32();
							int bundleCount = reader.ReadInt32();
							for (int i = 0; i < bundleCount; i++)
							{
								string bundleName = reader.ReadString();
								uint size = reader.ReadUInt32();
								int assetCount = reader.ReadInt32();
								BundleData bundleData = GetOrCreateBundleData(bundleName);
								bundleData.Size = size;
								for (int j = 0; j < assetCount; j++)
								{
									string assetPath = reader.ReadString();
									// A path listed under two bundles ends up pointing at the
									// later one.
									assetCatalog[assetPath] = bundleData;
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogErrorFormat(this, "ResourceManager: Catalog load failed (message={0})", ex.Message);
				isCatalogLoading = false;
				yield break;
			}
		}
		using (UnityWebRequest request = UnityWebRequest.GetAssetBundle(bundleUrl))
		{
			request.Send();
			while (!request.isDone)
			{
				yield return null;
			}
			if (request.error != null)
			{
				Debug.LogErrorFormat(this, "ResourceManager: Main bundle request failed (message={0})", request.error);
				isCatalogLoading = false;
				yield break;
			}
			AssetBundle content = DownloadHandlerAssetBundle.GetContent(request);
			// The manifest supplies every bundle's content hash and its full dependency list,
			// including indirect ones, which LoadBundleInternal walks.
			AssetBundleManifest assetBundleManifest = content.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
			string[] allAssetBundles = assetBundleManifest.GetAllAssetBundles();
			foreach (string bundleName in allAssetBundles)
			{
				Hash128 assetBundleHash = assetBundleManifest.GetAssetBundleHash(bundleName);
				BundleData bundleData = GetOrCreateBundleData(bundleName);
				string[] allDependencies = assetBundleManifest.GetAllDependencies(bundleName);
				bundleData.Hash = assetBundleHash;
				// Dependencies are rebuilt on each refresh; a bundle named here but absent from
				// the catalog is created with Size 0.
				bundleData.Dependencies = new BundleData[allDependencies.Length];
				for (int k = 0; k < allDependencies.Length; k++)
				{
					bundleData.Dependencies[k] = GetOrCreateBundleData(allDependencies[k]);
				}
			}
			// Only names and hashes are copied out of the manifest, so the main bundle and its
			// objects are fully unloaded.
			content.Unload(unloadAllLoadedObjects: true);
		}
		// Set only when the hash, catalog and manifest steps all succeed, which releases every
		// coroutine waiting on it.
		isCatalogLoaded = true;
		isCatalogLoading = false;
	}

	public IEnumerator LoadBundleAsync(string name)
	{
		// Throws KeyNotFoundException for a name not in bundleCatalog; the lookup ignores case.
		yield return StartCoroutine(LoadBundleInternal(bundleCatalog[name]));
	}

	/// <summary>
	/// loadingBundles is shared down the recursion, so a bundle already in the current chain is not
	/// entered again, which stops dependency cycles.
	/// </summary>
	private IEnumerator LoadBundleInternal(BundleData bundleData, List<BundleData> loadingBundles = null)
	{
		while (!isCatalogLoaded)
		{
			yield return null;
		}
		if (bundleData.AssetBundle != null)
		{
			yield break;
		}
		// Waits for another coroutine's load of the same bundle and returns even if that load
		// failed, so AssetBundle can still be null afterwards.
		if (bundleData.IsLoading)
		{
			while (bundleData.IsLoading)
			{
				yield return null;
			}
			yield break;
		}
		bundleData.IsLoading = true;
		if (loadingBundles == null)
		{
			loadingBundles = new List<BundleData>();
			loadingBundles.Add(bundleData);
		}
		// Dependencies load one after another before this bundle; a failed dependency is only
		// logged and does not stop the parent.
		for (int i = 0; i < bundleData.Dependencies.Length; i++)
		{
			if (bundleData.Dependencies[i].AssetBundle == null && !loadingBundles.Contains(bundleData.Dependencies[i]))
			{
				loadingBundles.Add(bundleData.Dependencies[i]);
				yield return LoadBundleInternal(bundleData.Dependencies[i], loadingBundles);
			}
		}
		using UnityWebRequest request = UnityWebRequest.GetAssetBundle(GetBundleURL(bundleData), bundleData.Hash, 0u);
		// A version already in the cache loads silently, while an uncached one shows progress
		// scaled by the catalog size.
		if (UnityEngine.Caching.IsVersionCached(GetBundleURL(bundleData), bundleData.Hash))
		{
			request.Send();
			while (!request.isDone)
			{
				yield return null;
			}
		}
		else
		{
			yield return SendRequestWithProgress(request, bundleData.ShortName, bundleData.Size);
		}
		// If the request failed, the bundle stays null and IsLoading is reset.
		if (request.error != null)
		{
			Debug.LogErrorFormat(this, "ResourceManager: Bundle request failed (message={0})", request.error);
			bundleData.IsLoading = false;
			yield break;
		}
		bundleData.AssetBundle = DownloadHandlerAssetBundle.GetContent(request);
		bundleData.IsLoading = false;
	}

	/// <summary>
	/// Downloads every bundle whose version is not cached so it lands in Unity's cache; the content
	/// is not kept. The callback gets cumulative and total bytes: sizes 100 and 300 report (100,
	/// 400), then (400, 400), then a final (400, 400).
	/// </summary>
	public IEnumerator LoadUncachedBundleAsync(Action<uint, uint> progressCallback)
	{
		List<BundleData> uncachedBundles = new List<BundleData>();
		foreach (KeyValuePair<string, BundleData> item in bundleCatalog)
		{
			BundleData bundleData = item.Value;
			if (!UnityEngine.Caching.IsVersionCached(GetBundleURL(bundleData), bundleData.Hash))
			{
				uncachedBundles.Add(bundleData);
			}
		}
		// Summed as long and then cast to uint.
		uint totalBytes = (uint)uncachedBundles.Sum((BundleData x) => (long)x.Size);
		uint loadedBytes = 0u;
		for (int i = 0; i < uncachedBundles.Count; i++)
		{
			BundleData bundleData2 = uncachedBundles[i];
			using (UnityWebRequest request = UnityWebRequest.GetAssetBundle(GetBundleURL(bundleData2), bundleData2.Hash, 0u))
			{
				request.Send();
				while (!request.isDone)
				{
					yield return null;
				}
			}
			progressCallback?.Invoke(loadedBytes += bundleData2.Size, totalBytes);
		}
		progressCallback?.Invoke(totalBytes, totalBytes);
	}

	/// <summary>
	/// Synchronous: returns null when the path is not in the catalog or its bundle is not loaded
	/// yet, and never starts a download.
	/// </summary>
	public T LoadAsset<T>(string path) where T : UnityEngine.Object
	{
		string key = loadPathPrefix + path;
		if (!assetCatalog.TryGetValue(key, out var value))
		{
			return null;
		}
		return ((value.AssetBundle != null) ? value.AssetBundle.LoadAsset<T>(key) : null) as T;
	}

	public void LoadAssetCallback<T>(string path, Action<T> callback) where T : UnityEngine.Object
	{
		StartCoroutine(LoadAssetAsync(path, callback));
	}

	/// <summary>
	/// Waits for the catalog, loads the bundle and its dependencies if needed, then calls the
	/// callback with the asset or with null on any failure.
	/// </summary>
	public IEnumerator LoadAssetAsync<T>(string path, Action<T> callback = null) where T : UnityEngine.Object
	{
		string prefixedPath = loadPathPrefix + path;
		while (!isCatalogLoaded)
		{
			yield return null;
		}
		if (!assetCatalog.TryGetValue(prefixedPath, out var bundleData))
		{
			if (callback != null)
			{
				callback(null);
			}
			yield break;
		}
		if (bundleData.AssetBundle == null)
		{
			yield return StartCoroutine(LoadBundleInternal(bundleData));
		}
		if (callback != null)
		{
			callback((bundleData.AssetBundle != null) ? bundleData.AssetBundle.LoadAsset<T>(prefixedPath) : null);
		}
	}

	/// <summary>
	/// True means a load is still needed: the catalog is not ready or the asset's bundle is not
	/// loaded. A path unknown to the catalog returns false.
	/// </summary>
	public bool IsAssetShouldLoad(string path)
	{
		if (!isCatalogLoaded)
		{
			return true;
		}
		string key = loadPathPrefix + path;
		if (!assetCatalog.TryGetValue(key, out var value))
		{
			return false;
		}
		if (value.AssetBundle == null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Loads by the prefixed path at once, without waiting for the catalog or loading the scene's
	/// bundle; the bundle must already be loaded.
	/// </summary>
	public void LoadScene(string path, LoadSceneMode mode = LoadSceneMode.Single)
	{
		SceneManager.LoadScene(loadPathPrefix + path, mode);
	}

	public IEnumerator LoadSceneAsync(string path, LoadSceneMode mode = LoadSceneMode.Single)
	{
		while (!isCatalogLoaded)
		{
			yield return null;
		}
		string prefixedPath = loadPathPrefix + path;
		// A scene path not in the catalog still goes to SceneManager, so scenes outside bundles
		// load the same way.
		if (assetCatalog.TryGetValue(prefixedPath, out var value))
		{
			yield return StartCoroutine(LoadBundleInternal(value));
		}
		yield return SceneManager.LoadSceneAsync(prefixedPath, mode);
	}

	/// <summary>
	/// Takes a snapshot of the bundles when the catalog is ready; bundles created later are not
	/// watched.
	/// </summary>
	public IEnumerator WaitForLoading()
	{
		while (!isCatalogLoaded)
		{
			yield return null;
		}
		BundleData[] bundleDatas = bundleCatalog.Values.ToArray();
		while (true)
		{
			bool isLoading = false;
			for (int i = 0; i < bundleDatas.Length; i++)
			{
				if (bundleDatas[i].IsLoading)
				{
					isLoading = true;
					break;
				}
			}
			if (!isLoading)
			{
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// An unknown name creates and registers an empty BundleData, so the null check always passes
	/// and the result stays null until that bundle loads.
	/// </summary>
	public AssetBundle GetBundle(string bundleName)
	{
		BundleData bundleData = GetOrCreateBundleData(bundleName);
		return (bundleData != null && bundleData.AssetBundle != null) ? bundleData.AssetBundle : null;
	}

	public long GetUncachedBundleSize()
	{
		long totalSize = 0L;
		foreach (KeyValuePair<string, BundleData> item in bundleCatalog)
		{
			BundleData value = item.Value;
			if (!UnityEngine.Caching.IsVersionCached(GetBundleURL(value), value.Hash))
			{
				totalSize += value.Size;
			}
		}
		return totalSize;
	}

	private BundleData GetOrCreateBundleData(string bundleName)
	{
		if (!bundleCatalog.TryGetValue(bundleName, out var value))
		{
			value = new BundleData(bundleName);
			bundleCatalog[bundleName] = value;
		}
		return value;
	}

	private long GetTimestamp()
	{
		return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
	}

	private string GetBundleURL(BundleData bundleData)
	{
		// The hash is appended as a query so each bundle version gets a distinct URL. Cache checks
		// and requests must build this string the same way.
		return directoryUrl + "/" + bundleData.Name + "?" + bundleData.Hash.ToString();
	}

	private IEnumerator SendRequestWithProgress(UnityWebRequest request, string requestName, ulong expectedByte = 0uL)
	{
		request.Send();
		TransparentLoading.Process(blockInput: false, LoadingProgressHelper(request));
		string downloadProgress = string.Empty;
		while (!request.isDone)
		{
			// With an expected size, 250 of 1000 bytes shows "name... 25%"; with 0 the request's
			// own downloadProgress is used.
			float progress = ((expectedByte <= 0) ? request.downloadProgress : ((float)request.downloadedBytes / (float)expectedByte));
			downloadProgress = string.Format("{0}... {1}%", requestName, Mathf.FloorToInt(progress * 100f));
			TransparentLoading.SetStatusText(downloadProgress);
			ProgressLoading.SetDownloadStatusText(downloadProgress);
			yield return null;
		}
		TransparentLoading.SetStatusText(string.Empty);
	}

	/// <summary>
	/// Finishes when the request does, which keeps the TransparentLoading process alive for the
	/// whole download.
	/// </summary>
	private IEnumerator LoadingProgressHelper(UnityWebRequest request)
	{
		while (!request.isDone)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Per-bundle state shared by both dictionaries: Size comes from the catalog, Hash and
	/// Dependencies from the manifest, and AssetBundle and IsLoading from loading.
	/// </summary>
	private class BundleData
	{
		public string Name;

		public uint Size;

		public AssetBundle AssetBundle;

		public Hash128 Hash;

		public bool IsLoading;

		public BundleData[] Dependencies = new BundleData[0];

		/// <summary>
		/// "ui/common.bundle" gives "common", used as the label in download progress text.
		/// </summary>
		public string ShortName => Path.GetFileNameWithoutExtension(Name);

		public BundleData(string name)
		{
			Name = name;
		}

		public void Unload()
		{
			if (AssetBundle != null)
			{
				AssetBundle.Unload(unloadAllLoadedObjects: false);
				AssetBundle = null;
			}
		}
	}
}
