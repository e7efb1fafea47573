/*
 * Data shapes for an online card match, exchanged with a server as JSON through Newtonsoft.Json.
 * MatchInfoModel is the central snapshot: it holds the players, every card instance with its zone
 * and statuses, the open choice prompts and their answers, the battle step and the queued events.
 * MatchWrapperModel and MatchDataModel wrap server replies under one field per operation name, so
 * a single type can read the reply to any of those operations. The smaller payload and result
 * classes carry single events or operation outcomes. The enums at the end fix the string or
 * integer forms that zones, colours and battle steps take in JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace EVMEMEX.Online.Models
{
    // ========================================
    // アビリティ定義（マスタ）
    // ========================================
    [Serializable]
    public class AbilityDefModel
    {
        /// <summary>
        /// Master record for an ability. Each text has a Japanese raw field and an English raw
        /// field, and the read-only properties below pass both to LocalizationSettings.Pick, so
        /// display code should read the properties rather than the raw fields. hasParam is
        /// nullable, so a reply without the key stays null instead of reading as false.
        /// </summary>
        public string abilityId;
        public string displayName; public string description; public int sortOrder; public bool? hasParam; public string paramLabel;
        public string displayNameEn; public string descriptionEn; public string paramLabelEn;
        public string DisplayName => LocalizationSettings.Pick(displayName, displayNameEn);
        public string Description => LocalizationSettings.Pick(description, descriptionEn);
        public string ParamLabel => LocalizationSettings.Pick(paramLabel, paramLabelEn);
    }

    // ========================================
    // カードステータス
    // ========================================
    [Serializable]
    public class CardStatusModel
    {
        /// <summary>
        /// A permanent key/value status on a card, with both parts kept as strings. Numeric or
        /// boolean meaning must be parsed by whoever reads it.
        /// </summary>
        public string key;
        public string value;
    }

    // 有効期限付きカードステータス（利用/持続プレイタイミング用）
    [Serializable]
    public class CardStatusWithExpireModel
    {
        public string key;
        public string value;
        /// <summary>
        /// A turn number at which the status expires. It is stored as given; nothing here compares
        /// it against the match's turnCount.
        /// </summary>
        public int expireTurn;
    }

    // ========================================
    // フェイズイベント（アクション型ペイロード）
    // ========================================
    [Serializable]
    public class PhaseEventModel
    {
        /// <summary>
        /// The type string says how to read payload. Because payload is a raw string and not a
        /// nested object, it has to be decoded separately for each type.
        /// </summary>
        public string type;
        public string payload;
        /// <summary>
        /// seqNo is a plain int, so it is never null when written. On reading, Ignore skips a JSON
        /// null instead of failing, and seqNo then keeps its default of 0.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int seqNo;
    }

    // ========================================
    // フェイズ進行ペイロード
    // ========================================
    [Serializable]
    public class AdvancePhasePayloadModel
    {
        /// <summary>
        /// Reply shape for endTurn and advancePhase: the updated match plus the phase events that
        /// the step produced.
        /// </summary>
        public MatchInfoModel match;
        /// <summary>
        /// With Ignore, a JSON null for events is skipped when reading, so the initializer's empty
        /// list survives and callers can iterate without a null check. A null list is left out when
        /// writing.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<PhaseEventModel> events = new List<PhaseEventModel>();
    }

    // ========================================
    // カードインスタンス
    // ========================================
    [Serializable]
    public class CardInstanceModel
    {
        /// <summary>
        /// One physical card in the match. id is this instance, baseCardId points at its card
        /// definition, and zone and ownerId place it on the table.
        /// </summary>
        public string id;
        public string baseCardId;
        public GlobalZoneType zone;
        public string ownerId;
        public bool isActive;
        public bool isFaceUp;
        public int level;
        public int power;
        public int damage;
        /// <summary>
        /// The card's present colour costs, kept as a list of LevelColorModel values that serialize
        /// as strings such as "RED".
        /// </summary>
        public List<LevelColorModel> currentColorCosts;
        public int currentCounterLevel;
        public int reviveLevel;
        /// <summary>
        /// Permanent statuses live in statuses; statuses that carry an expiry turn live separately
        /// in tempStatuses.
        /// </summary>
        public List<CardStatusModel> statuses;
        public List<CardStatusWithExpireModel> tempStatuses;
        public List<string> additionalEffects;
        public string equippedTo;           // 装備対象のキャラクターのcard id
        public string originalOwnerId;       // サモン中の本来の持ち主
        public string summonedBy;            // 何によってサモンされているか
        public bool canAttack;               // 速攻等で攻撃可能
        public bool canProtect;
        public string variantId;
        /// <summary>
        /// Nullable so that an absent key stays distinct from an explicit false.
        /// </summary>
        public bool? isVanilla;
    }

    // ========================================
    // マッチデータ＋イベント
    // ========================================
    // 試合データを、試合データとそれに関連する汎用イベントトリガー情報とする
    [Serializable]
    public class MatchWithEvents
    {
        /// <summary>
        /// Pairs a match snapshot with the trigger events that came with it. This is the reply
        /// shape of submitChoiceResponse.
        /// </summary>
        public MatchInfoModel match;
        public List<TriggerEventDTO> events;
    }

    /// <summary>
    /// Input for setting one status on the card given by instanceId. It has the same key/value
    /// shape as CardStatusModel plus the target instance.
    /// </summary>
    [Serializable]
    public class CardStatusInput
    {
        public string instanceId;
        public string key;
        public string value;
    }

    /// <summary>
    /// Like CardStatusInput, but for a status that carries an expiry turn, matching
    /// CardTempStatusInput's target in tempStatuses.
    /// </summary>
    [Serializable]
    public class CardTempStatusInput
    {
        public string instanceId;
        public string key;
        public string value;
        public int expireTurn;
    }

    /// <summary>
    /// Per-player state inside MatchInfoModel.players.
    /// </summary>
    [Serializable]
    public class PlayerModel
    {
        public string id;
        public string name;
        public string displayName;
        public string deckName;
        /// <summary>
        /// Sleeve ids are nullable ints, so "not set" is distinct from id 0.
        /// </summary>
        public int? innerSleeveId;
        public bool isReady;

        // 各色チャージポイント
        public List<LevelPointModel> levelPoints;

        // リーダーシステム
        public string leaderId;           // リーダーカードID（G本体）
        public string leaderSkinId;       // リーダースキンID（表示用）
        /// <summary>
        /// Together with leaderId and leaderSkinId this places the player's leader. hp and maxHp
        /// are plain ints with no bound enforced here.
        /// </summary>
        public int leaderStageIndex;
        public int hp;

        // 上限値
        public int maxHp;
        public int maxFieldCount;

        // スリーブ・バトルスキン
        public int? outerSleeveId;           // 外側スリーブID
        public string battleSkinId;         // バトルスキンID

        /// <summary>
        /// Per-player counters. colorChargeCountThisTurn is only stored here; resetting it each
        /// turn happens outside this model.
        /// </summary>
        public int turnCount;
        public int colorChargeCountThisTurn;
    }

    [Serializable]
    public class PlayerDeckModel
    {
        public string playerId;
        /// <summary>
        /// The deck is carried as an unparsed JSON string, so it has to be deserialized again
        /// before use.
        /// </summary>
        public string deckJson;           // JSON string containing deck structure
    }

    [Serializable]
    public class ChoiceViewCardDTO
    {
        /// <summary>
        /// A trimmed card view shown inside a prompt. level is nullable, so cards without a level
        /// can be shown.
        /// </summary>
        public string id;
        public string baseCardId;
        public string name;
        public int? level;
    }

    [Serializable]
    public class ChoiceRequestDTO
    {
        /// <summary>
        /// A single-answer prompt sent to one player. A reply is a ChoiceResponseDTO carrying a
        /// requestId and one selectedValue string.
        /// </summary>
        public string requestId;
        public string playerId;
        public string promptText;                          // TextResource.Resolve されたテキスト
        public string[] options;                            // 選択肢ID配列
        public string[] optionLabels;                        // 選択肢ラベル配列
        public string autoResolveHint;
        public string followUp;                             // 外部イベント（{eventName, ownerPlayerId}）
        public string mode;                                  // settle-after-confirm, etc.
        public string selectionType;                         // card, effect, warp, etc.
        /// <summary>
        /// Nullable limits: a reply without these keys leaves them null, not 0.
        /// </summary>
        public int? maxSelect;
        public int? minSelect;
        public int[] validValues;
        public ChoiceViewCardDTO[] viewCards;
    }

    [Serializable]
    public class ChoiceResponseDTO
    {
        /// <summary>
        /// Answer to a ChoiceRequestDTO. One string holds the chosen value.
        /// </summary>
        public string requestId;
        public string playerId;
        public string selectedValue;
    }

    /// <summary>発動順選択プロンプト用の構造</summary>
    [Serializable]
    public class TriggerOrderRequestDTO
    {
        /// <summary>
        /// Asks one player to order a set of pending card triggers. cardIds lists the cards, and
        /// viewCards gives their display data.
        /// </summary>
        public string requestId;
        public string playerId;
        public string promptText;
        public string[] cardIds;
        public ChoiceViewCardDTO[] viewCards;
    }

    [Serializable]
    public class MultipleChoiceRequestDTO
    {
        /// <summary>
        /// A prompt that allows several answers within minChoices and maxChoices. The answer comes
        /// back as a list in MultipleChoiceResponseDTO.selectedValues.
        /// </summary>
        public string requestId;
        public string playerId;
        public string promptText;
        public string[] options;
        public int maxChoices;
        public int minChoices;
        public bool multi;
        public string autoResolveHint;
    }

    [Serializable]
    public class MultipleChoiceResponseDTO
    {
        public string requestId;
        public string playerId;
        public List<string> selectedValues;
    }

    [Serializable]
    public class ChooseMultipleActionsPayload
    {
        /// <summary>
        /// The same fields as MultipleChoiceRequestDTO, but without minChoices or autoResolveHint.
        /// </summary>
        public string requestId;
        public string playerId;
        public string promptText;
        public string[] options;
        public int maxChoices;
        public bool multi;
    }

    /// <summary>
    /// 効果アクション参照リクエスト。
    /// 効果アビリティ/step の action を server から取得して
    /// client 側で inline 実行できるようにするための DTO。
    /// </summary>
    [Serializable]
    public class EffectActionRequestDTO
    {
        public string requestId;
        public string sourceInstanceId;
        /// <summary>
        /// Typed as object, so Newtonsoft fills it with a JToken tree (a JObject for a JSON
        /// object). Callers must inspect or convert it themselves.
        /// </summary>
        public object action;
    }

    [Serializable]
    public class MatchDataModel
    {
        /// <summary>
        /// Each field is named after a server operation. A reply is deserialized into this one
        /// class, and any operation key missing from the reply leaves its field null.
        /// </summary>
        public MatchInfoModel getMatch;
        public MatchInfoModel startMatch;
        public MatchInfoModel onMatchUpdated;
        public MatchInfoModel setPlayerReady;
        public MatchInfoModel startBattle;
        public MatchInfoModel spawnToken;
        public MatchInfoModel updateCardStatus;
        /// <summary>
        /// Most operations return a full MatchInfoModel. The exceptions are this batch update
        /// (success flag only), endTurn and advancePhase (match plus events), and
        /// submitChoiceResponse (match plus trigger events).
        /// </summary>
        public BatchUpdateResult updateCardStatuses;
        public MatchInfoModel equipCard;
        public MatchInfoModel unequipCard;
        public AdvancePhasePayloadModel endTurn;
        public AdvancePhasePayloadModel advancePhase;
        public MatchInfoModel updatePhase;
        public MatchInfoModel setTurnPlayer;
        public MatchInfoModel sendChoiceRequest;
        public MatchWithEvents submitChoiceResponse;
    }

    [Serializable]
    public class MatchWrapperModel
    {
        /// <summary>
        /// Outermost reply envelope: the operation results sit under a "data" key.
        /// </summary>
        public MatchDataModel data;
    }

    // ========================================
    // 移動入力 / リクエスト（サーバードリブン）
    // ========================================
    [Serializable]
    public class MoveInput
    {
        /// <summary>
        /// A request to move one card. toZone is a string here, while CardInstanceModel.zone uses
        /// GlobalZoneType.
        /// </summary>
        public string cardId;
        public string toZone;
    }

    [Serializable]
    public class MoveCardsPayload
    {
        /// <summary>
        /// The moved card instances, plus the matchVersion that the move produced.
        /// </summary>
        public List<CardInstanceModel> cards;
        public int matchVersion;
    }

    // ========================================
    // レベルポイント更新
    // ========================================
    [Serializable]
    public class LevelPointUpdateResult
    {
        public string id;
        public int matchVersion;
    }

    [Serializable]
    public class BatchUpdateResult
    {
        /// <summary>
        /// Only a flag and a message; no match state comes back with a batch status update.
        /// </summary>
        public bool success;
        public string errorMessage;
    }

    // ========================================
    // ルーム方式マッチング
    // ========================================
    [Serializable]
    public class CreateRoomResultModel
    {
        /// <summary>
        /// Creating a room returns its code together with the new match.
        /// </summary>
        public string roomCode;
        public MatchInfoModel match;
    }

    [Serializable]
    public class RoomInfoModel
    {
        public string roomCode;
        public string roomName;
        public string createdBy;
        public string createdAt;
    }

    [Serializable]
    public class DeleteRoomResultModel
    {
        public bool success;
        public string roomCode;
        public string matchId;
    }

    [Serializable]
    public class SpectateResultModel
    {
        /// <summary>
        /// A spectator gets the match plus both player names without joining it.
        /// </summary>
        public string matchId;
        public MatchInfoModel match;
        public string player1Name;
        public string player2Name;
        public string status;
    }

    [Serializable]
    public class CleanupMatchingDataResult
    {
        /// <summary>
        /// playerMatchCleared reports on the calling player's own entry. cleanedMatchCount and
        /// cleanedMatchIds report the matches removed.
        /// </summary>
        public bool success;
        public string playerName;
        public bool playerMatchCleared;
        public int cleanedMatchCount;
        public List<string> cleanedMatchIds;
    }

    [Serializable]
    public class PendingBattle
    {
        /// <summary>
        /// The battle currently in progress. protectorId holds the protecting card, if any, and
        /// isLeader marks an attack aimed at the leader.
        /// </summary>
        public string attackerId;
        public string targetId;
        public string protectorId;
        public bool isLeader;
    }

    [Serializable]
    public class MatchInfoModel
    {
        /// <summary>
        /// Both id and matchId are carried as separate fields. Code reading this model has to pick
        /// the one it needs.
        /// </summary>
        public string id;                   // サーバからの id フィールド（UUID）
        public string matchId;
        public int turnCount;
        public int matchVersion;             // 巻き戻し防止用
        public string status;
        public string phase;
        public string turnPlayerId;
        /// <summary>
        /// Players come as an array, while every other collection here is a List.
        /// </summary>
        public PlayerModel[] players;
        public List<PlayerDeckModel> playerDecks;
        public List<string> preloadCardIds;  // 対戦開始前にロード済みの画像
        public List<CardInstanceModel> cards;
        public string createdAt;
        public string updatedAt;
        public List<ChoiceRequestDTO> choiceRequests;
        public List<ChoiceResponseDTO> choiceResponses;
        public List<MultipleChoiceRequestDTO> multipleChoiceRequests;
        public List<MultipleChoiceResponseDTO> multipleChoiceResponses;
        /// <summary>
        /// Kept as a string, not as BattleStepType, so converting to the enum is left to callers.
        /// </summary>
        public string battleStep;            // 戦闘ステップ（Idle, AttackAbility, ProtectDeclareなど）
        public PendingBattle pendingBattle;  // 進行中の戦闘情報
        public List<TriggerEventDTO> events;
        public List<TriggerEventDTO> pendingAIEvents;
        public List<TriggerOrderRequestDTO> pendingTriggerOrder;
        public string manualMode;
        /// <summary>
        /// manualMode is a free string and autoResolveMode a plain flag; both are stored as sent.
        /// </summary>
        public bool autoResolveMode;
        /// <summary>
        /// A timestamp string that is never parsed here, so callers must parse it before comparing
        /// times.
        /// </summary>
        public string turnStartedAt;        // サーバー時刻: ターン開始時刻（ISO形式）
        public int? turnTimeLimit;           // 制限時間（秒）または null=無制限
        public string winnerId;
        public string matchMode;             // 'ai' or 'online'
        public int? tutorialStep;            // 現在のチュートリアルステップ番号
        public string roomCode;              // ルーム方式マッチングの場合のルームコード
        public string roomName;              // ルーム名
        /// <summary>
        /// Tournament fields are nullable or strings, so they stay null in a non-tournament match.
        /// </summary>
        public string tournamentId;
        public int? tournamentRound;
        public string tournamentPairingId;
        public int? tournamentSeriesGameIndex;
    }

    // ========================================
    // Trigger / Effect 用 DTO（Server → Client イベント配信）
    // ========================================
    [Serializable]
    public class TriggerEventDTO
    {
        /// <summary>
        /// Same shape as PhaseEventModel: a type name plus a raw string payload that is decoded
        /// separately.
        /// </summary>
        public string type;
        public string payload;
        /// <summary>
        /// As with PhaseEventModel, Ignore lets a JSON null seqNo be skipped, leaving it at 0.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int seqNo;
    }

    [Serializable]
    public class AbilityPayload
    {
        /// <summary>
        /// Uses auto-properties instead of fields; Newtonsoft treats both the same way.
        /// </summary>
        public string sourceCardId { get; set; }
        public string trigger { get; set; }
        public List<string> targetZones { get; set; }
        public int targetCount { get; set; }
    }

    [Serializable]
    public class BouncePayload
    {
        public string cardId { get; set; }
        public string fromZone { get; set; }
        public string toZone { get; set; }
    }

    [Serializable]
    public class MoveDeckPayload
    {
        /// <summary>
        /// Like BouncePayload, with an extra destination string.
        /// </summary>
        public string cardId { get; set; }
        public string fromZone { get; set; }
        public string toZone { get; set; }
        public string destination { get; set; }
    }

    [Serializable]
    public class AttackDeclaredPayload
    {
        /// <summary>
        /// The same attack data as PendingBattle, without a protector.
        /// </summary>
        public string attackerId;
        public string targetId;
        public bool isLeader;
    }

    [Serializable]
    public class ProtectSetPayload
    {
        public string protectorId;
    }

    [Serializable]
    public class DamagePayload
    {
        /// <summary>
        /// A damage amount credited to one player.
        /// </summary>
        public string playerId;
        public int amount;
    }

    // ========================================
    // レベルポイント
    // ========================================
    [Serializable]
    public class LevelPointModel
    {
        /// <summary>
        /// Serializes as a string such as "BLUE" through LevelColorModel's converter.
        /// </summary>
        [JsonProperty("color")]
        public LevelColorModel color;

        /// <summary>
        /// Marks whether this charge point has been spent.
        /// </summary>
        [JsonProperty("isUsed")]
        public bool isUsed;
    }

    [Serializable]
    public class SurrenderResult
    {
        public bool success;
        public string matchId;
        public string winnerId;
        public string loserId;
        public string finishedAt;
    }

    [Serializable]
    public class TurnTimeoutResult
    {
        /// <summary>
        /// timedOut tells whether the turn player's time ran out in the named match.
        /// </summary>
        public bool timedOut;
        public string matchId;
        public string turnPlayerId;
    }

    // ========================================
    // BattleStep Enum
    // ========================================
    [JsonConverter(typeof(StringEnumConverter))]
    public enum BattleStepType
    {
        /// <summary>
        /// Each EnumMember value equals its member name, so StringEnumConverter writes and reads
        /// the exact names, e.g. "ProtectDeclare".
        /// </summary>
        [EnumMember(Value = "Idle")] Idle,
        [EnumMember(Value = "AttackAbility")] AttackAbility,
        [EnumMember(Value = "ProtectDeclare")] ProtectDeclare,
        [EnumMember(Value = "CounterTiming1")] CounterTiming1,
        [EnumMember(Value = "CounterTiming2")] CounterTiming2,
        [EnumMember(Value = "PowerCompare")] PowerCompare,
        [EnumMember(Value = "DestroyProcess")] DestroyProcess,
        [EnumMember(Value = "Resolve")] Resolve,
        [EnumMember(Value = "BattlePhaseEnd")] BattlePhaseEnd,
        [EnumMember(Value = "BattlePhaseComplete")] BattlePhaseComplete,
        [EnumMember(Value = "CleanUp")] CleanUp
    }

    // ========================================
    // Enums
    // ========================================
    public enum GlobalZoneType
    {
        /// <summary>
        /// This enum has no converter attribute of its own. With default Newtonsoft settings it is
        /// written as an integer counted from Deck = 0, so Field is 2 and Leader is 8, and a
        /// default value reads as Deck.
        /// </summary>
        Deck,
        Hand,
        Field,
        Graveyard,
        Exile,
        Environment,
        Damage,
        Counter,
        Leader
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum LevelColorModel
    {
        /// <summary>
        /// StringEnumConverter writes the upper-case EnumMember strings, e.g. Red as "RED". An
        /// unknown string fails deserialization, and Colorless is the default (0) value.
        /// </summary>
        [EnumMember(Value = "COLORLESS")] Colorless,
        [EnumMember(Value = "RED")] Red,
        [EnumMember(Value = "BLUE")] Blue,
        [EnumMember(Value = "GREEN")] Green,
        [EnumMember(Value = "YELLOW")] Yellow,
        [EnumMember(Value = "BLACK")] Black
    }
}
