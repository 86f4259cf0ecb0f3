/*
 * Key-value struct that can be reset in place; being a struct, Set and Clear change only the copy
 * they are called on, and Empty is the default pair.
 */
#nullable enable

public struct MutablePair<TKey, TValue>
{
	public static readonly MutablePair<TKey, TValue> Empty;

	public MutablePair(TKey key, TValue value)
	{
		this = default(MutablePair<TKey, TValue>);
		this.Key = key;
		this.Value = value;
	}

	public static MutablePair<TKey, TValue> New(TKey key, TValue value)
	{
		return new MutablePair<TKey, TValue>(key, value);
	}

	public void Clear()
	{
		this.Key = default(TKey)!;
		this.Value = default(TValue)!;
	}

	public void Set(TKey key, TValue value)
	{
		this.Key = key;
		this.Value = value;
	}

	public TKey Key { get; private set; }

	public TValue Value { get; private set; }
}
