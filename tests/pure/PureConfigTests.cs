/*
 * Checks that Init on a config asset fills the property, currency-theme and colour lookups from
 * its arrays, then queries them by key and by id, including keys and ids that are absent.
 */
using pure.database;
using pure.utils.color;
using UnityEngine;
using Xunit;

namespace tests.pure
{
    /// <summary>
    /// Classes in one xUnit collection never run in parallel with each other, so the lookups filled
    /// here are not touched at the same time by the other pure test classes.
    /// </summary>
    [Collection("pure")]
    public class PureConfigTests
    {
        /// <summary>
        /// An empty subclass gives the test its own instance; all behaviour comes from
        /// ConfigureData_Dll.
        /// </summary>
        public class Config : ConfigureData_Dll { }

        // The config asset fills the property, currency and colour lookups
        [Fact]
        public void ConfigureData_FillsLookups()
        {
            var cfg = new Config();
            cfg.properties = new[] { new PropertyData { id = 3, key = "hp", runtime = true }, new PropertyData { id = 4, key = "dodge" } };
            cfg.resourceTheme = new[] { new CurrencyTheme { type = 1, key = "gold", name = "Gold" } };
            cfg.colorPlatters = new[] { new ColorPlatter { key = "warn", name = "Warn", color = Color.red } };
            cfg.protoVer = new ProtoVerion_Dll();
            // The lookups are queried only after Init, so all the arrays are assigned before it.
            cfg.Init();

            Assert.Equal(3, PropertyData.Key2Id("hp"));
            Assert.Equal("dodge", PropertyData.Id2Key(4));
            Assert.True(PropertyData.IsRuntime("hp"));
            // Id 4 was built without runtime set, so IsRuntime answers false by id, just as it
            // answers true for hp by key.
            Assert.False(PropertyData.IsRuntime(4));
            Assert.Null(PropertyData.Find("none"));
            Assert.True(CurrencyTheme.TryGet(1, out var gold));
            Assert.Equal("gold", gold.key);
            Assert.False(CurrencyTheme.TryGet(2, out _));
            Assert.True(ColorUtils.TryGetColor("warn", out var c));
            Assert.Equal(Color.red, c);
            // Index 0 because warn is the only platter; an unknown key falls back to white in
            // GetColor.
            Assert.Equal(0, cfg.IndexOf("warn"));
            Assert.Equal(Color.white, cfg.GetColor("none"));
            // Six hex digits parse as opaque red, and ColorToString writes eight uppercase digits
            // with alpha last.
            Assert.Equal(new Color32(255, 0, 0, 255), (Color32)ColorUtils.StringToColor("#ff0000"));
            Assert.Equal("#FF0000FF", ColorUtils.ColorToString(Color.red));
        }
    }
}
