/// <summary>
/// How a locked car is bought in the garage: with coins, in the store, or either way.
/// </summary>
public enum LockType { MONEY, DONATE, DONATE_MONEY }
