/*
 * Defines the owner that exchange items read from: its current resource and how many slots are
 * left.
 */
using Minerel.Success.Data;

namespace Minerel.Success.SkillSelection
{
    /// <summary>
    /// 交換項目が参照するリソースとスロットの持ち主
    /// </summary>
    public interface IExchangePool
    {
        ExchangeResource CurrentResource { get; }

        int RemainingSlot { get; }
    }
}
