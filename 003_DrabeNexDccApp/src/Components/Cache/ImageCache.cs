/*
 * Keeps images in memory, grouped under keys that compare without case. Each image gets its own
 * generated id, so callers can list a key's ids and later fetch one image by id. A five-minute
 * timer, started only by Start, drops every item older than 350000 ms. Keys stay even when their
 * lists are empty, until RemoveKey or Dispose clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrabeNex.DccApp.Components.Cache
{
    /// <summary>
    /// 图片缓存
    /// 单例
    /// </summary>
    public class ImageCache
    {
        public static readonly ImageCache Instance = new ImageCache();

        private System.Timers.Timer _timer;

        private Dictionary<string, List<CacheImageItem>> _images = new Dictionary<string, List<CacheImageItem>>(StringComparer.OrdinalIgnoreCase);

        private readonly object _lock = new object();

        public ImageCache()
        {
            // The timer is created stopped, and nothing expires until Start is called.
            _timer = new System.Timers.Timer(5 * 60 * 1000);
            _timer.Elapsed += Timer_Elapsed;

        }

        public void Start()
        {
            _timer.Start();
        }

        public void AddImage(string key, System.Drawing.Image img)
        {
            // Adding under an existing key appends, so a key collects images across calls.
            lock (_lock)
            {
                if (!_images.ContainsKey(key))
                {
                    _images.Add(key, new List<CacheImageItem>());
                }

                _images[key].Add(new CacheImageItem(img));
            }
        }

        public List<string> GetKeyIds(string key)
        {
            lock (_lock)
            {
                if (_images.TryGetValue(key, out var objs))
                    return objs.Select(w => w.Id).ToList();
                return new List<string>();
            }
        }

        /// <summary>
        /// Scans each key's list in turn and returns the first match. Returns null when no list
        /// holds the id, including after the item has expired.
        /// </summary>
        public System.Drawing.Image GetImage(string id)
        {
            lock (_lock)
            foreach (var kv in _images)
            {
                var img = kv.Value.FirstOrDefault(w => w.Id == id);
                if (img != null)
                    return img.Image;
            }
            return null;
        }

        public void AddImages(string key, List<System.Drawing.Image> imgs)
        {
            var temps = new List<CacheImageItem>();
            foreach (var img in imgs)
            {
                temps.Add(new CacheImageItem(img));
            }

            lock (_lock)
            {
                if (!_images.ContainsKey(key))
                {
                    _images.Add(key, new List<CacheImageItem>());
                }

                _images[key].AddRange(temps);
            }
        }

        public void RemoveKey(string key)
        {
            lock (_lock) _images.Remove(key);
        }

        public void Dispose()
        {
            // Stops and releases the timer, then drops all entries; the images themselves are not
            // disposed here.
            _timer.Stop();
            _timer.Dispose();
            lock (_lock) _images.Clear();
        }

        private void Timer_Elapsed(object? sender, System.Timers.ElapsedEventArgs e)
        {
            lock (_lock)
            foreach (var kv in _images)
            {
                //全部过期的缓存数据
                var exitItems = new List<CacheImageItem>();
                foreach (var item in kv.Value)
                {
                    //大于五分钟的过期数据
                    var ts = DateTime.Now - item.AddTime;
                    // 350000 ms is 5 min 50 s, longer than the 5-minute tick. An item is therefore
                    // removed at the first tick after it passes that age, so it lives between
                    // about 5 min 50 s and 10 min 50 s.
                    if (ts.TotalMilliseconds > 350000)
                    {
                        exitItems.Add(item);
                    }
                }

                // Expired items are gathered first because removing from a list while enumerating
                // it would throw.
                foreach (var item in exitItems)
                {
                    //清除过期数据
                    kv.Value.Remove(item);
                }
            }
        }
    }

    public class CacheImageItem
    {
        public CacheImageItem(System.Drawing.Image img)
        {
            Id = Guid.NewGuid().ToString("N");
            Image = img;
            AddTime = DateTime.Now;
        }

        public string Id { get; set; }
        public System.Drawing.Image Image { get; set; }
        public DateTime AddTime { get; set; }
    }
}
