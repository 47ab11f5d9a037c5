using System;
using System.Collections.Generic;
using System.Linq;

//	Dictionary를 두 키로 한 이중 Dictionary
//	키1로 Dictionary<K2, V>를 얻고, 키2로 Dictionary 인덱싱하여 V를 얻는다.
public class MultiKeyDictionary<K1, K2, V> : Dictionary<K1, Dictionary<K2, V>>	// Dictionary, not Hashtable
{
	public MultiKeyDictionary()
	{
	}

	/// <summary>
	/// The setter creates the inner dictionary on demand; the getter throws
	/// ArgumentOutOfRangeException instead of KeyNotFoundException.
	/// </summary>
	public V this[K1 key1, K2 key2]
	{
		set
		{
			if (!ContainsKey(key1))
			{
				this[key1] = new Dictionary<K2, V> () ;
			}
			this[key1][key2] = value;
		}
		
		get
		{
			if (!ContainsKey(key1) || !this[key1].ContainsKey(key2))
				throw new ArgumentOutOfRangeException();

			return base[key1][key2];
		}
	}

	/// <summary>
	/// Unlike Dictionary.Add, an existing key pair is overwritten without error.
	/// </summary>
	public void Add(K1 key1, K2 key2, V value)
	{
		if (!ContainsKey(key1))
		{		
			this[key1] = new Dictionary<K2, V> () ;
		}
		this[key1][key2] = value;
	}

	public bool ContainsKey(K1 key1, K2 key2)
	{
		//	key1이 존재하는지 검사
		if (base.ContainsKey(key1))
		//	key1에 대응되는 Dictionary<K2, V>가 key2을 가지는지 검사하여 만족하면 true
			return this[key1].ContainsKey(key2);

		return false;
	}

	/// <summary>
	/// Hides the base Values and yields every V across all inner dictionaries, e.g. {a:{1:x,2:y},
	/// b:{1:z}} gives x, y, z.
	/// </summary>
	public IEnumerable<V> Values
	{
		get
		{
			//  각 키 1에 대해 연쇄된 Dictionary의 값들을 일차원으로 펼친다.
			return base.Values.SelectMany(baseDict => baseDict.Keys, (baseDict, baseKey) => baseDict[baseKey]);
		}
	}


}
