/*
 * Maps point resources, such as stars, money, yell and the three soul stone sizes, to the user's
 * current amount and to display data. Each MasterPointResource subclass fixes its type in its
 * constructor, fetches its title from Localize under a key, and leaves the description empty.
 * UnknownPointResource uses literal text instead. PointResource's static methods pick the matching
 * User field or master class by type, and GetMaster can fall back to a numeric id through
 * IdToType.
 */
using System;
using Minerel.GUI;

namespace Minerel.Model
{
    #region マスタ

    /// <summary>
    /// Holds a type, title and description that a subclass constructor sets once; they are exposed
    /// read-only through type, title and description.
    /// </summary>
    public abstract class MasterPointResource
    {
        /// <summary>
        /// タイプ名
        /// </summary>
        protected PointResourceType typeName;
        /// <summary>
        /// タイトル文字列
        /// </summary>
        protected string titleStr;
        /// <summary>
        /// 説明文字列
        /// </summary>
        protected string descriptionStr;

        /// <summary>
        /// タイプ名.
        /// </summary>
        public PointResourceType type
        {
            get { return typeName; }
        }
        /// <summary>
        /// タイトル文字列
        /// </summary>
        public string title
        {
            get { return titleStr; }
        }
        /// <summary>
        /// 説明文字列
        /// </summary>
        public string description
        {
            get { return descriptionStr; }
        }
    }

    /// <summary>
    /// Star type; its title key is NineStar rather than the class name.
    /// </summary>
    public class Star : MasterPointResource
    {
        public Star()
        {
            typeName = PointResourceType.Star;
            // The title is fetched from Localize when the object is built; the other subclasses
            // follow the same pattern with their own key.
            titleStr = Localize.I.Get("NineStar");
            descriptionStr = string.Empty;
        }
    }

    public class StarPiece : MasterPointResource
    {
        public StarPiece()
        {
            typeName = PointResourceType.StarPiece;
            titleStr = Localize.I.Get("StarPiece");
            descriptionStr = string.Empty;
        }
    }

    public class ClubBudget : MasterPointResource
    {
        public ClubBudget()
        {
            typeName = PointResourceType.ClubBudget;
            titleStr = Localize.I.Get("ClubBudget");
            descriptionStr = string.Empty;
        }
    }

    public class PocketMoney : MasterPointResource
    {
        public PocketMoney()
        {
            typeName = PointResourceType.PocketMoney;
            titleStr = Localize.I.Get("PocketMoney");
            descriptionStr = string.Empty;
        }
    }

    public class Yell : MasterPointResource
    {
        public Yell()
        {
            typeName = PointResourceType.Yell;
            titleStr = Localize.I.Get("Yell");
            descriptionStr = string.Empty;
        }
    }

    /// <summary>
    /// These three soul stone classes correspond to SkillPoints.small, medium and large in
    /// CurrentAmount.
    /// </summary>
    public class SoulStoneSmall : MasterPointResource
    {
        public SoulStoneSmall()
        {
            typeName = PointResourceType.SoulStoneSmall;
            titleStr = Localize.I.Get("SoulStoneSmall");
            descriptionStr = string.Empty;
        }
    }

    public class SoulStoneMedium : MasterPointResource
    {
        public SoulStoneMedium()
        {
            typeName = PointResourceType.SoulStoneMedium;
            titleStr = Localize.I.Get("SoulStoneMedium");
            descriptionStr = string.Empty;
        }
    }

    public class SoulStoneLarge : MasterPointResource
    {
        public SoulStoneLarge()
        {
            typeName = PointResourceType.SoulStoneLarge;
            titleStr = Localize.I.Get("SoulStoneLarge");
            descriptionStr = string.Empty;
        }
    }
    /// <summary>
    /// 不明.(便宜上)
    /// </summary>
    public class UnknownPointResource : MasterPointResource
    {
        public UnknownPointResource()
        {
            typeName = PointResourceType.Unknown;
            // Uses fixed text rather than a Localize key, for types and ids that match no known
            // resource in GetMaster.
            titleStr = "unknown";
            descriptionStr = "unknown";
        }
    }
    #endregion マスタ

    /// <summary>
    /// Static helpers keyed by PointResourceType; none of them hold state.
    /// </summary>
    public class PointResource
    {
        /// <summary>
        /// 現在の保持数
        /// </summary>
        public static int CurrentAmount(PointResourceType type, User user)
        {
            // Picks the User field for the type: Star is the free plus purchased sum, and the soul
            // stones read user.skillPoints.
            if (type == PointResourceType.Star)
                return user.Star;
            else if (type == PointResourceType.StarPiece)
                return user.starPiece;
            else if (type == PointResourceType.ClubBudget)
                return (int)Math.Min(user.clubBudget, int.MaxValue); // intにキャストした際に、clipしないため
            else if (type == PointResourceType.PocketMoney)
                return (int)Math.Min(user.pocketMoney, int.MaxValue); // intにキャストした際に、clipしないため
            else if (type == PointResourceType.SoulStoneSmall)
                return user.skillPoints.small;
            else if (type == PointResourceType.SoulStoneMedium)
                return user.skillPoints.medium;
            else if (type == PointResourceType.SoulStoneLarge)
                return user.skillPoints.large;
            else if (type == PointResourceType.Yell)
                return user.yell;

            // Any other type, including Unknown, logs an error and yields 0.
            UnityEngine.Debug.LogError("unknown type: " + type);
            return 0;

        }

        /// <summary>
        /// クライアント固有のIDをマスターIDに変換する
        /// </summary>
        public static PointResourceType IdToType(int id)
        {
            // Only ids 1 to 5 map to a type; any other id, such as 0 or 6, stays Unknown. The
            // checks are independent ifs, but the ids exclude each other, so at most one applies.
            var sourceType = PointResourceType.Unknown;

            if (id == 1)
                sourceType = PointResourceType.Star;
            if (id == 2)
                sourceType = PointResourceType.StarPiece;
            if (id == 3)
                sourceType = PointResourceType.ClubBudget;
            if (id == 4)
                sourceType = PointResourceType.PocketMoney;
            if (id == 5)
                sourceType = PointResourceType.Yell;

            return sourceType;
        }
        /// <summary>
        /// マスター情報を返す(マスターが無い場合は、Unknownを返す)
        /// </summary>
        public static MasterPointResource GetMaster(PointResourceType type, int id)
        {
            // The id is consulted only when the type is Unknown, and a known type ignores it; for
            // example, GetMaster(Unknown, 2) resolves to StarPiece.
            if (type == PointResourceType.Unknown)
                type = IdToType(id);

            // Builds a new instance on every call. Soul stone types are reachable only through an
            // explicit type, since IdToType never yields them.
            if (type == PointResourceType.Star)
                return new Star();
            else if (type == PointResourceType.StarPiece)
                return new StarPiece();
            else if (type == PointResourceType.ClubBudget)
                return new ClubBudget();
            else if (type == PointResourceType.PocketMoney)
                return new PocketMoney();
            else if (type == PointResourceType.SoulStoneSmall)
                return new SoulStoneSmall();
            else if (type == PointResourceType.SoulStoneMedium)
                return new SoulStoneMedium();
            else if (type == PointResourceType.SoulStoneLarge)
                return new SoulStoneLarge();
            else if (type == PointResourceType.Yell)
                return new Yell();
            else 
                return new UnknownPointResource();
        }
    }
}
