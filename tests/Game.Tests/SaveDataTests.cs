/*
 * Round-trips protobuf save messages and checks their registration. A dplPlayer filled with nested
 * messages, repeated fields and map fields is serialized, parsed back and compared by value. Every
 * message type in the generated descriptor must resolve to a constructible class of the same name
 * whose instance reports that same descriptor.
 */
using System;
using Google.Protobuf;
using Xunit;

public class SaveDataTests
{
    [Fact]
    public void WholePlayerSaveRoundTrips()
    {
        var item = new absItem { Id = 7, Sid = 1001, Count = 3, Quality = 2 };
        var shop = new shopTypes();
        // The shop item is kept as opaque bytes, so equality of the player compares only those
        // bytes; the item itself is checked by parsing them back at the end.
        shop.ShopItems.Add(new savedAbsItem { ItemType = 1, ItemData = item.ToByteString() });

        var player = new dplPlayer
        {
            Gold = 1234,
            Soul = 56,
            Stree = new soulTree { EquipMemoryMax = 9 },
            Equips = new playerEquip { CurUsedEquipIndex = 1 },
            Shopinfo = new playerShop { ShopCount = 1 },
            Talent = new playerTalent { TalentPoint = 4 },
            Maps = new playerMap(),
            HasPlayEndingMovie = true,
        };
        player.MarkedMap.Add(new[] { 3, 5, 8 });
        player.Equips.Equipgroups.Add(new equipGroup { EquipId = { 11, 12 } });
        player.Shopinfo.Goods.Add(2, shop);
        player.Talent.DictTalentUpgradeLevel.Add(301, 2);
        player.Maps.DictEleReplace.Add(40, 41);
        player.Minimaps.Add(new miniMap { MapID = 5, Mask = new drawMapPixels { Size = new vint2 { X = 2, Y = 3 } } });
        // Pixels is a map, and this entry's key 1 is the key read back at the end.
        player.Minimaps[0].Mask.Pixels.Add(1, new mapPixel { Position = new vint2 { X = 1, Y = 0 }, Type = 2 });

        dplPlayer back = dplPlayer.Parser.ParseFrom(player.ToByteArray());

        Assert.Equal(player, back);
        Assert.Equal(item, absItem.Parser.ParseFrom(back.Shopinfo.Goods[2].ShopItems[0].ItemData));
        Assert.Equal(2, back.Minimaps[0].Mask.Pixels[1].Type);
    }

    [Fact]
    public void EveryRegisteredMessageResolvesToItsClass()
    {
        foreach (var type in MessagesReflection.Descriptor.MessageTypes)
        {
            Assert.NotNull(type.ClrType);
            Assert.Equal(type.Name, type.ClrType.Name);
            var message = (IMessage)Activator.CreateInstance(type.ClrType);
            Assert.Same(type, message.Descriptor);
        }
    }
}
