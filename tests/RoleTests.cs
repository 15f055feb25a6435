/*
 * Checks Role's static helpers, which map a RoleType to a text colour, a panel colour, team
 * membership, a name and a description, and which fill a card's child texts. The naming test boots
 * Commands and then sets Stuff.isRomanian, so name lookups depend on that shared flag while
 * descriptions do not.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Role's helpers, as the lobby and the game call them for cards.</summary>
public class RoleTests : Play
{
    [Fact]
    public void Colours_follow_the_team_and_placeholders_are_not_members()
    {
        // Town roles such as Veteran get green text and the RandomMafia placeholder gets red, even
        // though the last check shows it is not a mafia member.
        Assert.Equal(Color.green, Role.GetNeededColorForText(RoleType.Veteran));
        Assert.Equal(Color.red, Role.GetNeededColorForText(RoleType.RandomMafia));
        // Arsonist's colour is compared as Color32, so the check uses 0–255 bytes rather than
        // float components.
        Assert.Equal(new Color32(255, 140, 0, 255), (Color32)Role.GetNeededColorForText(RoleType.Arsonist));
        Assert.Equal(new Color32(233, 109, 109, 100), (Color32)Role.GetNeededColorForPannel(RoleType.Informer));
        // An undefined value such as 99 falls back to white for panels.
        Assert.Equal(Color.white, Role.GetNeededColorForPannel((RoleType)99));
        Assert.True(Role.IsTownRole(RoleType.Veteran) && Role.IsMafiaRole(RoleType.Godfather));
        // Random placeholders and neutral roles such as Jester belong to neither team.
        Assert.False(Role.IsTownRole(RoleType.RandomTown) || Role.IsMafiaRole(RoleType.RandomMafia) || Role.IsTownRole(RoleType.Jester));
    }

    [Fact]
    public void Names_follow_the_language_and_descriptions_stay_english()
    {
        Commands.Boot();
        Assert.Equal("Godfather", Role.GetNeededString(RoleType.Godfather));
        Assert.Equal("Not Set", Role.GetNeededString(RoleType.None));
        // The flag changes only some names: Godfather gets another name, while Arsonist and the
        // descriptions stay English.
        Stuff.isRomanian = true;
        Assert.Equal("Killer Jmecher", Role.GetNeededString(RoleType.Godfather));
        Assert.Equal("Arsonist", Role.GetNeededString(RoleType.Arsonist));
        Assert.StartsWith("Doctor is a town role", Role.GetNeededDescription(RoleType.Doctor));
        Assert.Equal("Not Set", Role.GetNeededDescription(RoleType.None));
    }

    [Fact]
    public void A_details_card_gets_name_description_and_colours()
    {
        Commands.Boot();
        GameObject card = new GameObject("Card");
        card.AddComponent<Image>();
        // SetRoleDetails is checked by child position, with child 0 as the name and child 1 as the
        // description, so the order in which these are parented matters.
        new GameObject("Name").AddComponent<Text>().transform.SetParent(card.transform);
        new GameObject("Description").AddComponent<Text>().transform.SetParent(card.transform);
        Role.SetRoleDetails(card, RoleType.Witch);
        Assert.Equal("Witch", card.transform.GetChild(0).GetComponent<Text>().text);
        Assert.Equal(Color.magenta, card.transform.GetChild(0).GetComponent<Text>().color);
        Assert.StartsWith("Witch is an evil role", card.transform.GetChild(1).GetComponent<Text>().text);
    }
}
