using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Valrotia.DataHubWebView;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// The symbol-set catalogue (012): versions of a set, and symbols told apart by ID, set and
    /// version.
    /// </summary>
    public class SymbolMapTests
    {
        static SymbolMap Map(double version, params string[] ids)
        {
            SymbolMap map = new SymbolMap
            {
                SymbolSet = "Valves",
                SymbolSetVersion = version,
                FileName = "Symbols/Valves/map.xml",
                Symbols = new ObservableCollection<Symbol>(ids.Select(id => new Symbol { SymbolID = id, Name = "Valve " + id, Category = "Gate", FileName = id + ".xaml" })),
            };
            map.Validate();
            return map;
        }

        [Fact]
        public void NewestVersionOfASetIsChosenAndVersionsCompareOnlyWhenAsked()
        {
            SymbolMap older = Map(1.0, "V1", "V2", "V1"), newer = Map(2.0004, "V1", "V3");
            SymbolMapHelper.SymbolMaps = new Dictionary<string, SymbolMap> { { "old", older }, { "new", newer } };
            try
            {
                Assert.Equal(new[] { "V1", "V2" }, older.Symbols.Select(s => s.SymbolID));
                Assert.Equal("Symbols/Valves/V2.xaml", older.Symbols[1].FullPath);
                Assert.Same(newer, SymbolMapHelper.GetSymbolMapBySymbolSet("Valves"));
                Assert.Same(older, SymbolMapHelper.GetSymbolMapBySymbolSet("Valves", "1"));
                Assert.Null(SymbolMapHelper.GetSymbolMapBySymbolSet("Valves", "2.0004"));

                Symbol v1Old = older.Symbols[0], v1New = newer.Symbols[0];
                Assert.True(new SymbolComparer(false).Equals(v1Old, v1New));
                Assert.False(new SymbolComparer(true).Equals(v1Old, v1New));
                Assert.Equal(new[] { "V1", "V2", "V3" }, SymbolMapHelper.GetSymbols("valves", "GATE").Select(s => s.SymbolID).OrderBy(id => id));
                Assert.Equal(2, SymbolMapHelper.GetSymbolsByID("Valves", "V1").Count);
            }
            finally
            {
                SymbolMapHelper.SymbolMaps = null;
            }
        }

        [Fact]
        public void SymbolsAreFoundByIDWhileAnotherMapIsStillLoading()
        {
            SymbolMap loaded = Map(1.0, "V1", "V2");
            SymbolMapHelper.SymbolMaps = new Dictionary<string, SymbolMap> { { "loading", null }, { "loaded", loaded } };
            try
            {
                Assert.Same(loaded.Symbols[1], SymbolMapHelper.GetSymbolByID("Valves", "V2"));
            }
            finally
            {
                SymbolMapHelper.SymbolMaps = null;
            }
        }
    }
}
