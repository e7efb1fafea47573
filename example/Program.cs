/*
 * Loads a match reply and an ability list from the JSON files named by the first two arguments and
 * picks the display language from an optional third argument. It then prints the match, each
 * player, each card and each ability to the console.
 */
using System;
using System.IO;
using System.Linq;
using EVMEMEX.Online.Models;
using Newtonsoft.Json;

namespace EVMEMEX.Online.Example
{
    // Usage: dotnet run --project example -- match.json abilities.json [en]
    public static class Program
    {
        public static void Main(string[] args)
        {
            var wrapper = JsonConvert.DeserializeObject<MatchWrapperModel>(File.ReadAllText(args[0]));
            var abilities = JsonConvert.DeserializeObject<AbilityDefModel[]>(File.ReadAllText(args[1]));
            // Set before any ability text is read, because that text follows this flag; only an
            // exact "en" selects English.
            LocalizationSettings.IsEnglish = args.Length > 2 && args[2] == "en";

            var match = wrapper.data.getMatch;
            // Prints id, or matchId when id is null or empty.
            Console.WriteLine($"match {(string.IsNullOrEmpty(match.id) ? match.matchId : match.id)}: {match.status}, turn {match.turnCount}, {match.phase}, turn player {match.turnPlayerId}");
            foreach (var player in match.players)
            {
                var points = string.Join(" ", player.levelPoints.Select(p => p.isUsed ? $"{p.color}(used)" : p.color.ToString()));
                Console.WriteLine($"player {player.name}: hp {player.hp}/{player.maxHp}, level points {points}");
            }
            foreach (var card in match.cards)
            {
                Console.WriteLine($"card {card.id} ({card.baseCardId}) in {card.zone}, power {card.power}");
            }
            foreach (var ability in abilities)
            {
                // hasParam is nullable, so a missing value counts as false and no label is shown.
                var param = ability.hasParam == true ? $" [{ability.ParamLabel}]" : "";
                Console.WriteLine($"ability {ability.abilityId}: {ability.DisplayName} - {ability.Description}{param}");
            }
        }
    }
}
