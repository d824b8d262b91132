/*
 * Defines the owner of the resource that learners share.
 */
using Minerel.Success.Data;

namespace Minerel.Success.SkillSelection
{
    /// <summary>
    /// 学習者が共有するリソースの持ち主
    /// </summary>
    public interface ILearnerPool
    {
        ExchangeResource CurrentResource { get; }
    }
}
