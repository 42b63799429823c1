/*
 * Holds the shop's fixed catalogue as static tables of packs, vaults and character vaults, plus
 * the small classes that describe them. ShopItemBase carries id, payment currency and cost; packs
 * add a quantity, a discount figure and helpers that compare value per unit. GetItemPackFromID
 * looks items up only in HARDCOIN_PACKS, the same table IAPManager uses to register store
 * products.
 */
using UnityEngine;

public static class ShopItems
{
    /// <summary>
    /// readonly fixes only the array reference; the entries and their fields can still change at
    /// run time. Softcoin packs are paid in hardcoin, so Cost here is a hardcoin amount.
    /// </summary>
    public static readonly ShopItemPackTemplate[] SOFTCOIN_PACKS =
    {
        new ShopItemPackTemplate()
        {
            Id = "softcoin_1500",
            Quantity = 1500,
            Payment = ShopItemBase.ShopCoin.HARDCOIN,
            Cost = 110,
            Discount = 0,
        },
        new ShopItemPackTemplate()
        {
            Id = "softcoin_8000",
            Quantity = 8000,
            Payment = ShopItemBase.ShopCoin.HARDCOIN,
            Cost = 550,
            Discount = 6,
        },
        new ShopItemPackTemplate()
        {
            Id = "softcoin_15000",
            Quantity = 15000,
            Payment = ShopItemBase.ShopCoin.HARDCOIN,
            Cost = 950,
            Discount = 14,
        },
    };

    /// <summary>
    /// The only packs paid with MONEY. IAPManager registers each Id as a consumable store product,
    /// and the price it reports to analytics comes from the store, not from Cost.
    /// </summary>
    public static readonly ShopItemPackTemplate[] HARDCOIN_PACKS =
    {
        new ShopItemPackTemplate()
        {
            Id = "hardcoin_500",
            Quantity = 500,
            Payment = ShopItemBase.ShopCoin.MONEY,
            Cost = 4.99f,
            Discount = 0,
        },
        new ShopItemPackTemplate()
        {
            Id = "hardcoin_1200",
            Quantity = 1200,
            Payment = ShopItemBase.ShopCoin.MONEY,
            Cost = 9.99f,
            Discount = 17,
        },
        new ShopItemPackTemplate()
        {
            Id = "hardcoin_2600",
            Quantity = 2600,
            Payment = ShopItemBase.ShopCoin.MONEY,
            Cost = 19.99f,
            Discount = 23,
        },
        new ShopItemPackTemplate()
        {
            Id = "hardcoin_9600",
            Quantity = 9600,
            Payment = ShopItemBase.ShopCoin.MONEY,
            Cost = 49.99f,
            Discount = 48,
        },
        new ShopItemPackTemplate()
        {
            Id = "hardcoin_21600",
            Quantity = 21600,
            Payment = ShopItemBase.ShopCoin.MONEY,
            Cost = 99.99f,
            Discount = 54,
        },
    };

    /// <summary>
    /// Energy packs are paid in hardcoin.
    /// </summary>
    public static readonly ShopItemPackTemplate[] ENERGY_PACKS =
    {
        new ShopItemPackTemplate()
        {
            Id = "energy_60",
            Quantity = 60,
            Payment = ShopItemBase.ShopCoin.HARDCOIN,
            Cost = 50,
            Discount = 0,
        },
        new ShopItemPackTemplate()
        {
            Id = "energy_200",
            Quantity = 200,
            Payment = ShopItemBase.ShopCoin.HARDCOIN,
            Cost = 150,
            Discount = 10,
        },
        new ShopItemPackTemplate()
        {
            Id = "energy_600",
            Quantity = 600,
            Payment = ShopItemBase.ShopCoin.HARDCOIN,
            Cost = 350,
            Discount = 30,
        },
    };

    /// <summary>
    /// Vault reward tiers; fragments are given as a Min to Max range, e.g. 0 to 1 in the first
    /// tier.
    /// </summary>
    public static readonly ShopItemVaultTemplate[] ITEM_VAULTS =
    {
        new ShopItemVaultTemplate()
        {
            TimeToWatchVideo = 4,

            MinFragmentQuantity = 0,
            MaxFragmentQuantity = 1,
            SoftCoin = 50,
            HardCoin = 5,
            ObjectQuantity = 1,
            Energy = 10,
            Tickets = 1
        },
        new ShopItemVaultTemplate()
        {
            TimeToWatchVideo = 24,

            MinFragmentQuantity = 1,
            MaxFragmentQuantity = 2,
            SoftCoin = 500,
            HardCoin = 15,
            ObjectQuantity = 1,
            Energy = 20,
            Tickets = 2
        },
        new ShopItemVaultTemplate()
        {
            TimeToWatchVideo = 48,

            MinFragmentQuantity = 1,
            MaxFragmentQuantity = 2,
            SoftCoin = 1000,
            HardCoin = 20,
            ObjectQuantity = 1,
            Energy = 50,
            Tickets = 5
        },
    };

    /// <summary>
    /// vault_1 costs softcoin and the others hardcoin; Fragments grows with cost (5, 20, 70).
    /// </summary>
    public static readonly ShopItemCharacterTemplate[] CHARACTER_VAULTS =
    {
        new ShopItemCharacterTemplate()
        {
            Id = "vault_1",
            Payment = ShopItemBase.ShopCoin.SOFTCOIN,
            Cost = 750,
            Fragments = 5,
        },
        new ShopItemCharacterTemplate()
        {
            Id = "vault_2",
            Payment = ShopItemBase.ShopCoin.HARDCOIN,
            Cost = 200,
            Fragments = 20,
        },
        new ShopItemCharacterTemplate()
        {
            Id = "vault_3",
            Payment = ShopItemBase.ShopCoin.HARDCOIN,
            Cost = 1050,
            Fragments = 70,
        },
    };

    public static ShopItemBase GetItemFromID(string id)
    {
        return null;
    }

    /// <summary>
    /// Linear, case-sensitive search of HARDCOIN_PACKS only. It returns the shared table entry
    /// itself, or null with a log when nothing matches, a null id included.
    /// </summary>
    public static ShopItemPackTemplate GetItemPackFromID(string id)
    {
        foreach (ShopItemPackTemplate item in HARDCOIN_PACKS)
        {
            if (item.Id != null && item.Id == id)
            {
                Debug.Log(string.Format("ShopItems.GetItemPackFromID ({0}) - SUCESS", id));

                return item;
            }
        }

        Debug.Log(string.Format("ShopItems.GetItemPackFromID ({0}) - ITEM NOT FOUND", id));

        return null;
    }
}

public class ShopItemBase
{
    /// <summary>
    /// Declared without values, so SOFTCOIN to VIDEO are 0 to 3.
    /// </summary>
    public enum ShopCoin
    {
        SOFTCOIN,
        HARDCOIN,
        MONEY,
        VIDEO,
    }

    public string Id;
    public ShopCoin Payment;
    public float Cost;

    public ShopItemBase()
    {}
}

public class ShopItemPackTemplate : ShopItemBase
{
    public int Quantity;
    public float Discount;

    public ShopItemPackTemplate()
        : base()
    {}

    /// <summary>
    /// Float division: hardcoin_500 gives 4.99 / 500 = 0.00998; a Quantity of 0 gives infinity or
    /// NaN rather than an exception.
    /// </summary>
    public float GetUnitValue()
    {
        return Cost / Quantity;
    }

    /// <summary>
    /// Converts this pack's Cost into the units it would buy at Base's rate, then returns the
    /// percentage extra this pack gives. E.g. hardcoin_1200 against hardcoin_500: 9.99 / 0.00998 ≈
    /// 1001, and (1200 - 1001) / 1001 ≈ 19.9%, rounded to 20.
    /// </summary>
    public int GetExtraPercentage(ShopItemPackTemplate Base)
    {
        float itemUnitValue = Cost / Base.GetUnitValue();

        return Mathf.RoundToInt((Quantity - itemUnitValue) / itemUnitValue * 100);
    }
}

public class ShopItemCharacterTemplate : ShopItemBase
{
    public int Fragments;

    public ShopItemCharacterTemplate()
        : base()
    {}
}

public class ShopItemVaultTemplate
{
    public int TimeToWatchVideo;

    public int MinFragmentQuantity;
    public int MaxFragmentQuantity;
    public int SoftCoin;
    public int HardCoin;
    public int ObjectQuantity;
    public int Energy;
    public int Tickets;

    public ShopItemVaultTemplate()
    {}
}
