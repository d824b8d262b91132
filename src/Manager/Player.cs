using Minerel.Model;

namespace Minerel.Manager
{
    /// <summary>
    /// 端末プレイヤーデータ.
    /// </summary>
    public static class Player
    {
        /// <summary>
        /// キャラクター
        /// </summary>
        public static PlayerCharacterController Character
        {
            // Each property calls the accessor on every read rather than keeping the result in a
            // field.
            get { return PlayerCharacterController.GetInstance(); }
        }

        /// <summary>
        /// マイページ.
        /// </summary>
        public static PlayerMypageController Mypage
        {
            get { return PlayerMypageController.GetInstance(); }
        }

        /// <summary>
        /// マイページバナー.
        /// </summary>
        public static PlayerMypageBannerController MypageBanner
        {
            get { return PlayerMypageBannerController.GetInstance(); }
        }

        /// <summary>
        /// チーム.
        /// </summary>
        public static PlayerTeamController Team
        {
            get { return PlayerTeamController.GetInstance(); }
        }

        /// <summary>
        /// ユーザー.
        /// </summary>
        public static PlayerUserController User
        {
            get { return PlayerUserController.GetInstance(); }
        }

        /// <summary>
        /// アイテム.
        /// </summary>
        public static PlayerItemController Item
        {
            get { return PlayerItemController.GetInstance(); }
        }

        /// <summary>
        /// サクセスストーリー一覧.
        /// </summary>
        public static PlayerSuccessStoryController SuccessStory
        {
            get { return PlayerSuccessStoryController.GetInstance(); }
        }

        /// <summary>
        /// サクセスストーリーの進捗情報
        /// </summary>
        public static PlayerSuccessProgressController SuccessProgress
        {
            get { return PlayerSuccessProgressController.GetInstance(); }
        }

        /// <summary>
        /// サポーター.
        /// </summary>
        public static PlayerSupporterController Supporter
        {
            get { return PlayerSupporterController.I; }
        }

        /// <summary>
        /// プレゼント(未受け取り)
        /// </summary>
        public static PlayerGiftController GiftUnReceived
        {
            // Both gift properties call PlayerGiftController.GetInstance() with no argument, so
            // unreceived and received gifts are read through the same accessor.
            get { return PlayerGiftController.GetInstance(); }
        }

        /// <summary>
        /// プレゼント(受取済み)
        /// </summary>
        public static PlayerGiftController GiftReceived
        {
            // Same accessor as GiftUnReceived.
            get { return PlayerGiftController.GetInstance(); }
        }
        /// <summary>
        /// プレゼント(受取結果)
        /// </summary>
        public static PlayerGiftReceiveResponseController GiftReceiveResponse
        {
            get { return PlayerGiftReceiveResponseController.GetInstance(); }
        }
        /// <summary>
        /// プレゼント(受取通知)
        /// </summary>
        public static PlayerGiftReceiveNotifyResponseController GiftReceiveNotifyResponse
        {
            get { return PlayerGiftReceiveNotifyResponseController.GetInstance(); }
        }


        /// <summary>
        /// Shop商品.
        /// </summary>
        public static ShopItemController ShopItem
        {
            get { return ShopItemController.GetInstance(); }
        }

        /// <summary>
        /// ガチャ.
        /// </summary>
        public static PlayerGachaController Gacha
        {
            get { return PlayerGachaController.GetInstance(); }
        }

        /// <summary>
        /// レベルアップキャンペーン.
        /// </summary>
        public static PlayerLevelupCampaignController LevelupCampaign
        {
            get { return PlayerLevelupCampaignController.GetInstance(); }
        }

        /// <summary>
        /// 育成開始.
        /// </summary>
        public static PlayerTrainingStartController TrainingStart
        {
            get { return PlayerTrainingStartController.GetInstance(); }
        }

        /// <summary>
        /// 育成終了.
        /// </summary>
        public static PlayerTrainingFinishController TrainingFinish
        {
            get { return PlayerTrainingFinishController.GetInstance(); }
        }

        /// <summary>
        /// サクセス完了.
        /// </summary>
        public static PlayerSuccessChapterFinishController SuccessChapterFinish
        {
            get { return PlayerSuccessChapterFinishController.GetInstance(); }
        }

        /// <summary>
        /// 決済.
        /// </summary>
        public static PlayerIapPaymentOrderController PaymentOrder
        {
            get { return PlayerIapPaymentOrderController.GetInstance(); }
        }

        /// <summary>
        /// 運営バナー.
        /// </summary>
        public static TitleModelController TitleBanner
        {
            // Named TitleBanner here but typed TitleModelController, so callers reach that
            // controller under this name.
            get { return TitleModelController.GetInstance(); }
        }

        /// <summary>
        /// ランキングでのプレイヤーの状況.
        /// </summary>
        public static PlayerUserRankingController UserRanking
        {
            get { return PlayerUserRankingController.GetInstance(); }
        }

        /// <summary>
        /// ランキングボード.
        /// </summary>
        public static PlayerRankingRecordController RankingRecord
        {
            get { return PlayerRankingRecordController.GetInstance(); }
        }


        /// <summary>
        /// Calls Clear on each controller exposed above, in declaration order, and each call goes
        /// through its property getter. All twenty-three properties take part, so a new property
        /// needs its own line here to be reset.
        /// </summary>
        public static void Clear()
        {
            Character.Clear();
            Mypage.Clear();
            MypageBanner.Clear();
            Team.Clear();
            User.Clear();
            Item.Clear();
            SuccessStory.Clear();
            SuccessProgress.Clear();
            Supporter.Clear();
            // The gift controller is reached through both GiftUnReceived and GiftReceived, so its
            // Clear runs twice in one call.
            GiftUnReceived.Clear();
            GiftReceived.Clear();
            GiftReceiveResponse.Clear();
            GiftReceiveNotifyResponse.Clear();
            ShopItem.Clear();
            Gacha.Clear();
            LevelupCampaign.Clear();
            TrainingStart.Clear();
            TrainingFinish.Clear();
            SuccessChapterFinish.Clear();
            PaymentOrder.Clear();
            TitleBanner.Clear();
            UserRanking.Clear();
            RankingRecord.Clear();
        }
    }
}
