/// <summary>
/// Assigns each product an explicit number: 0 to 16 in sequence, plus 999 for restoring purchases.
/// </summary>
public enum ProductsEnum
{
    NONE = 0,
    LIFE_REFIL = 1,
    ANJINHO = 2,
    COINS_1 = 3,
    COINS_2 = 4,
    COINS_3 = 5,
    COINS_4 = 6,
    UNLOCK_1 = 7,
    UNLOCK_2 = 8,
    UNLOCK_3 = 9,
    UNLOCK_4 = 10,
    UNLOCK_5 = 11,
    UNLOCK_6 = 12,
    UNLOCK_7 = 13,
    UNLOCK_8 = 14,
    UNLOCK_9 = 15,
    LIFE_CAP_1 = 16,
    RESTORE_PURCHASES = 999,
}
