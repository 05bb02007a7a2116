/*
 * Stores named values in a case-insensitive dictionary and exposes them in two ways: as dynamic
 * members through DynamicObject and as an IDictionary<string, object>. A dynamic read of an
 * unknown name returns null and does not fail. A dynamic write can be filtered by an
 * OutputResourceMap entry that matches the app ID, service and action given to the constructor.
 * Both access paths act on the same store, so a value written one way is visible the other way.
 * Only dynamic writes are filtered; Add and the indexer always store the value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text.Json.Serialization;

namespace DrabeNex.DccService.Framework.Contracts
{
    public class DynamicDTO : DynamicObject, IDictionary<string, object>
    {
        /// <summary>
        /// The thunk always builds a dictionary with OrdinalIgnoreCase keys, so "Name" and "name"
        /// address one entry. The three scope values default to empty, and an empty app ID turns
        /// off write filtering in TrySetMember.
        /// </summary>
        public DynamicDTO(string appId = "", string service = "", string action = "")
        {
            _viewDataThunk = () => new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            _datas = _viewDataThunk();
            _appId = appId;
            _service = service;
            _action = action;
        }

        /// <summary>
        /// Returns the instance itself; JsonIgnore keeps this self-reference out of JSON output.
        /// </summary>
        [JsonIgnore]
        public object Setter
        {
            get { return this; }
        }

        /// <summary>
        /// Rebuilds the store from the thunk whenever _datas is null, so dynamic member access
        /// always works on a dictionary that uses the case-insensitive comparer.
        /// </summary>
        [JsonIgnore]
        private Dictionary<string, object> ViewData
        {
            get
            {
                if (_datas == null)
                {
                    _datas = _viewDataThunk();
                }
                return _datas;
            }
        }

        /// <summary>
        /// Shared by every instance. TrySetMember takes the first entry whose AppID, Service and
        /// Action all equal this instance's values, compared with ordinal, case-sensitive string
        /// equality.
        /// </summary>
        private static readonly List<OutputResourceMap> Maps = new List<OutputResourceMap>();
        private readonly Func<Dictionary<string, object>> _viewDataThunk;
        private readonly string _appId;
        private readonly string _service;
        private readonly string _action;
        private Dictionary<string, object> _datas;

        /// <summary>Returns an enumeration of all dynamic member names.</summary>
        /// <returns>A sequence that contains dynamic member names.</returns>
        public override IEnumerable<string> GetDynamicMemberNames()
        {
            // Lets dynamic binders and debugger views list the stored keys as member names.
            return ViewData.Keys;
        }

        /// <summary>Provides the implementation for operations that get member values. Classes derived from the <see cref="T:System.Dynamic.DynamicObject"/> class can override this method to specify dynamic behavior for operations such as getting a value for a property.</summary>
        /// <param name="binder">Provides information about the object that called the dynamic operation. The binder.Name property provides the name of the member on which the dynamic operation is performed. For example, for the Console.WriteLine(sampleObject.SampleProperty) statement, where sampleObject is an instance of the class derived from the <see cref="T:System.Dynamic.DynamicObject"/> class, binder.Name returns "SampleProperty". The binder.IgnoreCase property specifies whether the member name is case-sensitive.</param>
        /// <param name="result">The result of the get operation. For example, if the method is called for a property, you can assign the property value to <paramref name="result"/>.</param>
        /// <returns>true if the operation is successful; otherwise, false. If this method returns false, the run-time binder of the language determines the behavior. (In most cases, a language-specific run-time exception is thrown.)</returns>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // Always reports success. A missing name yields null without a binder exception, so
            // reading d.Missing behaves like reading a member that was set to null.
            if (ViewData.ContainsKey(binder.Name))
                result = ViewData[binder.Name];
            else
                result = null;
            return true;
        }

        /// <summary>Provides the implementation for operations that set member values. Classes derived from the <see cref="T:System.Dynamic.DynamicObject"/> class can override this method to specify dynamic behavior for operations such as setting a value for a property.</summary>
        /// <param name="binder">Provides information about the object that called the dynamic operation. The binder.Name property provides the name of the member to which the value is being assigned. For example, for the statement sampleObject.SampleProperty = "Test", where sampleObject is an instance of the class derived from the <see cref="T:System.Dynamic.DynamicObject"/> class, binder.Name returns "SampleProperty". The binder.IgnoreCase property specifies whether the member name is case-sensitive.</param>
        /// <param name="value">The value to set to the member. For example, for sampleObject.SampleProperty = "Test", where sampleObject is an instance of the class derived from the <see cref="T:System.Dynamic.DynamicObject"/> class, the <paramref name="value"/> is "Test".</param>
        /// <returns>true if the operation is successful; otherwise, false. If this method returns false, the run-time binder of the language determines the behavior. (In most cases, a language-specific run-time exception is thrown.)</returns>
        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            // Filtering applies only when an app ID was given and a map matches it. Example: with
            // a map for app "a1", service "s", action "x" that lists only "Name", d.Name = 1 is
            // stored but d.Age = 2 is dropped. The method still returns true, so the caller gets
            // no error.
            if (!string.IsNullOrEmpty(_appId))
            {
                var map = Maps.FirstOrDefault(o => o.AppID == _appId && o.Service == _service && o.Action == _action);
                if (map != null)
                {
                    // IncludeProperties is a List<string>, so this name match is case-sensitive
                    // even though the store's keys are not.
                    if (map.IncludeProperties.Contains(binder.Name))
                        ViewData[binder.Name] = value;
                }
                else
                {
                    ViewData[binder.Name] = value;
                }
            }
            else
            {
                ViewData[binder.Name] = value;
            }
            return true;
        }

        //操作IDictionary接口
        public ICollection<string> Keys => _datas.Keys;

        public ICollection<object> Values => _datas.Values;

        public int Count => _datas.Count;

        public bool IsReadOnly => false;
        /// <summary>
        /// The getter throws KeyNotFoundException for a missing key, unlike a dynamic read. The
        /// setter adds a new entry or replaces an existing one.
        /// </summary>
        public object this[string key]
        {
            get => _datas[key];
            set => _datas[key] = value; // Modify to insert any keys not in the dict.
        }
        public bool ContainsKey(string key) => _datas.ContainsKey(key);
        /// <summary>
        /// ContainsKey matches keys in any letter case. Add throws ArgumentException when the key
        /// already exists in any case, while the indexer overwrites it.
        /// </summary>
        public void Add(string key, object value) => _datas.Add(key, value);
        public bool Remove(string key) => _datas.Remove(key);
        public bool TryGetValue(string key, out object value) => _datas.TryGetValue(key, out value);

        public void Add(KeyValuePair<string, object> item)
        {
            _datas.Add(item.Key, item.Value);
        }

        public void Clear() => _datas.Clear();

        /// <summary>
        /// Matches only a pair whose key is found case-insensitively and whose stored value equals
        /// item.Value.
        /// </summary>
        public bool Contains(KeyValuePair<string, object> item)
        {
            if (_datas == null)
            {
                _datas = _viewDataThunk();
            }
            return _datas.Contains(item);
        }

        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            if (_datas == null)
            {
                _datas = _viewDataThunk();
            }
            // Copies a snapshot of the pairs. The target array needs room for Count items starting
            // at arrayIndex, or Array.CopyTo throws.
            _datas.Select(o => o).ToArray().CopyTo(array, arrayIndex);
        }

        public bool Remove(KeyValuePair<string, object> item)
        {
            if (_datas == null)
            {
                _datas = _viewDataThunk();
            }

            return ((ICollection<KeyValuePair<string, object>>)_datas).Remove(item);
        }

        /// <summary>
        /// Enumerates the live dictionary, so adding a new key while a foreach is running makes the
        /// enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            if (_datas == null)
            {
                _datas = _viewDataThunk();
            }

            return _datas.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            if (_datas == null)
            {
                _datas = _viewDataThunk();
            }

            return _datas.GetEnumerator();
        }
    }
}
