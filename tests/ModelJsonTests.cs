/*
 * Checks that the online match models read from and write to JSON through Newtonsoft as server
 * replies and client inputs need: field values, enum wire forms, event order, nested payload
 * strings, and the difference between null, false and zero. Read and Write keep each test's JSON
 * short and let output be inspected by property name. Ability text is checked separately, in a
 * collection run without parallelism, because it changes the shared static language flag.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EVMEMEX.Online.Models.Tests
{
    public class ModelJsonTests
    {
        /// <summary>
        /// Turns every single quote into a double quote, so test JSON can be written without
        /// escaping; a \' inside a verbatim literal becomes \", an escaped quote, which lets a JSON
        /// string carry nested JSON.
        /// </summary>
        private static T Read<T>(string json) => JsonConvert.DeserializeObject<T>(json.Replace('\'', '"'));

        /// <summary>
        /// Serializes and parses the result back into a JObject, so tests can read a property by
        /// name, check its token type, or see whether it was left out.
        /// </summary>
        private static JObject Write(object model) => JObject.Parse(JsonConvert.SerializeObject(model));

        [Fact]
        public void MatchStateIsReadFromAGetMatchReply()
        {
            // The zone arrives as the number 2 and the level color as the name RED; both must map
            // to enum members, Field and Red.
            var match = Read<MatchWrapperModel>(@"{'data':{'getMatch':{'id':'m1','turnCount':2,'turnPlayerId':'p1','turnTimeLimit':60,
                'players':[{'id':'p1','hp':18,'levelPoints':[{'color':'RED','isUsed':true}]}],
                'cards':[{'id':'c1','zone':2,'statuses':[{'key':'frozen','value':'1'}],'currentColorCosts':['BLUE'],'equippedTo':'c0'}],
                'pendingBattle':{'attackerId':'c1','targetId':'p2','isLeader':true}}}}").data.getMatch;

            Assert.Equal("m1", match.id);
            Assert.Equal(60, match.turnTimeLimit);
            Assert.Equal(LevelColorModel.Red, match.players[0].levelPoints[0].color);
            Assert.True(match.players[0].levelPoints[0].isUsed);
            var card = match.cards[0];
            Assert.Equal(GlobalZoneType.Field, card.zone);
            Assert.Equal("1", card.statuses[0].value);
            Assert.Equal(new[] { LevelColorModel.Blue }, card.currentColorCosts);
            Assert.Equal("c0", card.equippedTo);
            Assert.True(match.pendingBattle.isLeader);
        }

        [Fact]
        public void PhaseRepliesKeepEventOrderAndPayloadsReadAgain()
        {
            // Each payload is a JSON string holding its own object, so it is deserialized a second
            // time into its payload type below.
            var advanced = Read<MatchDataModel>(@"{'advancePhase':{'match':{'phase':'BATTLE'},'events':[
                {'type':'ATTACK_DECLARED','payload':'{\'attackerId\':\'c1\',\'targetId\':\'c9\',\'isLeader\':false}','seqNo':7},
                {'type':'BOUNCE','payload':'{\'cardId\':\'c9\',\'fromZone\':\'Field\',\'toZone\':\'Hand\'}','seqNo':8}]}}").advancePhase;
            var choice = Read<MatchDataModel>(@"{'submitChoiceResponse':{'match':{'id':'m1'},'events':[{'type':'DAMAGE','payload':'{}','seqNo':3}]}}").submitChoiceResponse;

            Assert.Equal("BATTLE", advanced.match.phase);
            // Events stay in reply order, seqNo 7 then 8.
            Assert.Equal(new[] { 7, 8 }, advanced.events.ConvertAll(e => e.seqNo));
            var attack = JsonConvert.DeserializeObject<AttackDeclaredPayload>(advanced.events[0].payload);
            Assert.Equal("c9", attack.targetId);
            var bounce = JsonConvert.DeserializeObject<BouncePayload>(advanced.events[1].payload);
            Assert.Equal("Hand", bounce.toZone);
            Assert.Equal("m1", choice.match.id);
            Assert.Equal("DAMAGE", choice.events[0].type);
        }

        [Fact]
        public void ChoiceRequestsAreReadAndResponsesWritten()
        {
            var request = Read<ChoiceRequestDTO>(@"{'requestId':'r1','options':['a','b'],'optionLabels':['A','B'],
                'maxSelect':2,'minSelect':1,'viewCards':[{'id':'c1','level':3}]}");
            var single = Write(new ChoiceResponseDTO { requestId = "r1", playerId = "p1", selectedValue = "b" });
            var multiple = Write(new MultipleChoiceResponseDTO { requestId = "r2", selectedValues = new List<string> { "a", "b" } });

            // options and optionLabels are parallel: b sits at index 1, so its label is B.
            Assert.Equal("B", request.optionLabels[System.Array.IndexOf(request.options, "b")]);
            Assert.Equal((2, 1), (request.maxSelect, request.minSelect));
            Assert.Equal(3, request.viewCards[0].level);
            Assert.Equal("b", (string)single["selectedValue"]);
            Assert.Equal("r1", (string)single["requestId"]);
            Assert.Equal(new[] { "a", "b" }, multiple["selectedValues"].ToObject<string[]>());
        }

        [Fact]
        public void ClientInputsAreWrittenAndTheirRepliesRead()
        {
            var move = Write(new MoveInput { cardId = "c1", toZone = "Field" });
            var status = Write(new CardStatusInput { instanceId = "c1", key = "frozen", value = "1" });
            var temp = Write(new CardTempStatusInput { instanceId = "c1", key = "shield", value = "1", expireTurn = 4 });
            // The moved card's zone is again the number 2, alongside the matchVersion the reply
            // reports.
            var moved = Read<MoveCardsPayload>("{'cards':[{'id':'c1','zone':2}],'matchVersion':13}");
            // A failed batch status update still reads, with success false and the error text
            // kept.
            var batch = Read<MatchDataModel>("{'updateCardStatuses':{'success':false,'errorMessage':'stale'}}").updateCardStatuses;

            Assert.Equal("Field", (string)move["toZone"]);
            Assert.Equal("frozen", (string)status["key"]);
            Assert.Equal(4, (int)temp["expireTurn"]);
            Assert.Equal(13, moved.matchVersion);
            Assert.Equal("c1", moved.cards[0].id);
            Assert.False(batch.success);
            Assert.Equal("stale", batch.errorMessage);
        }

        [Fact]
        public void RoomsSpectatingAndResultsAreRead()
        {
            // Each result type holds a nested match, read as a whole model.
            var room = Read<CreateRoomResultModel>("{'roomCode':'ABCD','match':{'id':'m1','roomCode':'ABCD'}}");
            var spectate = Read<SpectateResultModel>("{'matchId':'m1','match':{'turnCount':5},'player1Name':'Alice','status':'IN_PROGRESS'}");
            var surrender = Read<SurrenderResult>("{'success':true,'matchId':'m1','winnerId':'p2','loserId':'p1'}");

            Assert.Equal("ABCD", room.match.roomCode);
            Assert.Equal(5, spectate.match.turnCount);
            Assert.Equal("Alice", spectate.player1Name);
            Assert.Equal(("p2", "p1"), (surrender.winnerId, surrender.loserId));
        }

        [Fact]
        public void EnumsKeepTheirWireForms()
        {
            // Graveyard must be written as the integer 3, while level colors go out as upper-case
            // names; reading a zone also accepts a member name such as Leader.
            var card = Write(new CardInstanceModel { zone = GlobalZoneType.Graveyard, currentColorCosts = new List<LevelColorModel> { LevelColorModel.Colorless, LevelColorModel.Black } });

            Assert.Equal(JTokenType.Integer, card["zone"].Type);
            Assert.Equal(3, (int)card["zone"]);
            Assert.Equal(new[] { "COLORLESS", "BLACK" }, card["currentColorCosts"].ToObject<string[]>());
            Assert.Equal(GlobalZoneType.Leader, Read<CardInstanceModel>("{'zone':'Leader'}").zone);
            // Battle steps are written and read as their member names in quotes.
            Assert.Equal("\"ProtectDeclare\"", JsonConvert.SerializeObject(BattleStepType.ProtectDeclare));
            Assert.Equal(BattleStepType.CounterTiming2, JsonConvert.DeserializeObject<BattleStepType>("\"CounterTiming2\""));
        }

        [Fact]
        public void SeqNoAndEventListsFollowTheirNullHandling()
        {
            // An unset seqNo is written as 0, not left out.
            Assert.Equal(0, (int)Write(new PhaseEventModel { type = "START" })["seqNo"]);
            Assert.Equal(0, (int)Write(new TriggerEventDTO { type = "START" })["seqNo"]);
            // A null event list is omitted on write, while reading a missing or null list gives an
            // empty list, not null.
            Assert.False(Write(new AdvancePhasePayloadModel { events = null }).ContainsKey("events"));
            Assert.Empty(Read<AdvancePhasePayloadModel>("{'match':{}}").events);
            Assert.Empty(Read<AdvancePhasePayloadModel>("{'events':null}").events);
        }

        [Fact]
        public void NullableFieldsStayApartFromFalseAndZero()
        {
            // Nullable fields stay null when absent, so an explicit false or 0 can still be told
            // apart from no value.
            Assert.Null(Read<AbilityDefModel>("{}").hasParam);
            Assert.False(Read<AbilityDefModel>("{'hasParam':false}").hasParam);
            Assert.Null(Read<CardInstanceModel>("{}").isVanilla);
            Assert.False(Read<CardInstanceModel>("{'isVanilla':false}").isVanilla);
            Assert.Null(Read<MatchInfoModel>("{}").turnTimeLimit);
            Assert.Null(Read<PlayerModel>("{}").innerSleeveId);
            Assert.Equal(0, Read<PlayerModel>("{'innerSleeveId':0}").innerSleeveId);
            Assert.Null(Read<ChoiceRequestDTO>("{}").maxSelect);
            Assert.Equal(0, Read<ChoiceRequestDTO>("{'maxSelect':0}").maxSelect);
        }

        [Fact]
        public void EffectActionComesBackAsAJToken()
        {
            // The action object is kept as raw JSON, so callers inspect its fields such as count
            // themselves; a JSON null gives null.
            var request = Read<EffectActionRequestDTO>("{'requestId':'r1','action':{'type':'draw','count':2}}");

            var action = Assert.IsAssignableFrom<JObject>(request.action);
            Assert.Equal(2, (int)action["count"]);
            Assert.Null(Read<EffectActionRequestDTO>("{'action':null}").action);
        }
    }

    /// <summary>
    /// Tests in this collection never run at the same time as others, since the language flag is
    /// static and shared.
    /// </summary>
    [CollectionDefinition("Localization", DisableParallelization = true)]
    public class LocalizationCollection
    {
    }

    [Collection("Localization")]
    public class AbilityTextTests
    {
        [Fact]
        public void AbilityTextFollowsTheDisplayLanguage()
        {
            var ability = JsonConvert.DeserializeObject<AbilityDefModel>(
                "{\"displayName\":\"速攻\",\"description\":\"すぐ攻撃\",\"paramLabel\":\"枚数\",\"displayNameEn\":\"Rush\",\"descriptionEn\":\"Attack at once\",\"paramLabelEn\":\"Count\"}");
            // The finally block puts the flag back to Japanese even when an assertion fails, so
            // later tests see the default.
            try
            {
                // With the flag at its default of false, the Japanese fields are chosen.
                Assert.Equal(("速攻", "すぐ攻撃", "枚数"), (ability.DisplayName, ability.Description, ability.ParamLabel));
                LocalizationSettings.IsEnglish = true;
                Assert.Equal(("Rush", "Attack at once", "Count"), (ability.DisplayName, ability.Description, ability.ParamLabel));
            }
            finally
            {
                LocalizationSettings.IsEnglish = false;
            }
        }
    }
}
