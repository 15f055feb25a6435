/*
 * Holds a single role slot and maps RoleType values to their display data. A Role instance only
 * carries an id, a role type and a selection flag, while the static helpers turn a RoleType into a
 * text color, a translucent panel color, a name and a description. SetRoleDetails ties these
 * together by writing all four onto a UI object, and the name lookup picks its language from a
 * flag on a PrivateStuff object in the scene. IsMafiaRole and IsTownRole classify the concrete
 * roles only, while the color helpers also cover the Random and Neutral group entries.
 */
using UnityEngine.UI;
using UnityEngine;
using System;

/// <summary>
/// Marked Serializable so Unity can store the public instance fields; the static fields below are
/// not serialized with an instance.
/// </summary>
[Serializable]
public class Role  {

    /// <summary>
    /// Filled from the constructor's index argument; nothing here checks that it is unique.
    /// </summary>
    public int id;

     public RoleType roleType;

    /// <summary>
    /// Set to false by the constructor and never changed in this file.
    /// </summary>
    public bool selected;
    public static int Roles;

    /// <summary>
    /// Panel tints use alpha 100 of 255, so after conversion to Color a panel is drawn at about
    /// 0.39 opacity, while the text colors stay opaque.
    /// </summary>
    static Color32 greenPannelColor = new Color32(89, 253, 89, 100);
    static Color32 redPannelColor = new Color32(233, 109, 109, 100);
    static Color32 yellowPannelColor = new Color32(249, 251, 91, 100);
    static Color32 purplePannelColor = new Color32(251, 91, 241, 100);
    static Color32 greyPannelColor = new Color32(230, 230, 230, 100);
    static Color32 bluePannelColor = new Color32(33, 48, 203, 100);
    static Color32 orangePannelColor = new Color32(255, 140, 0, 100);

    /// <summary>
    /// Opaque dark grey used for the Neutral group names, which sit on the light grey (230) panel
    /// tint.
    /// </summary>
    static Color32 greyTextColor = new Color32(42, 42, 42, 255);


    /// <summary>
    /// Takes the role as a raw int and casts it without a range check; a value outside the enum
    /// still casts, and the lookup helpers then fall back to white and "Not Set" for it.
    /// </summary>
    public Role(int roleType,int index)
    {

        this.roleType = (RoleType)roleType;
        this.id = index;
        this.selected = false;

    }

    /// <summary>
    /// Picks an opaque text color by faction: town roles and RandomTown get green, mafia roles and
    /// RandomMafia red, Jester yellow, Witch magenta, both Neutral groups dark grey, SerialKiller
    /// blue and Arsonist orange. Any other value falls through the switch to white.
    /// </summary>
    public static Color GetNeededColorForText(RoleType roleType)
    {


        switch(roleType)
        {

            case RoleType.Sheriff:
            case RoleType.Doctor:
            case RoleType.Jailor:
            case RoleType.Escort:
            case RoleType.Civillian:
            case RoleType.RandomTown:
            case RoleType.Veteran:
                {
                    return Color.green;
                }

            case RoleType.Godfather:
            case RoleType.Mafioso:
            case RoleType.Barman:
            case RoleType.Informer:
            case RoleType.RandomMafia:
            {
                    return Color.red;
            }


            case RoleType.Jester:
                {
                    return Color.yellow;
                }

            case RoleType.Witch:
                {
                    return Color.magenta;
                }

            case RoleType.NeutralEvil:
            case RoleType.NeutralInnocent:
                {
                    return greyTextColor;
                }


            case RoleType.SerialKiller:
                {
                    return Color.blue;
                }

            case RoleType.Arsonist:
                {
                    // Orange built inline at full alpha, unlike orangePannelColor, which has the
                    // same RGB but is translucent.
                    return new Color32(255, 140, 0, 255);
                }
           


        }

        return Color.white;
    }


    /// <summary>
    /// Covers only the four concrete mafia roles; RandomMafia returns false here even though the
    /// color helpers group it with the mafia.
    /// </summary>
    public static bool IsMafiaRole(RoleType role)
    {

        switch(role)
        {

            case RoleType.Godfather:
            case RoleType.Mafioso:
            case RoleType.Barman:
            case RoleType.Informer:return true;

            default:return false;

        }
    }

    /// <summary>
    /// Covers only the six concrete town roles; RandomTown returns false here even though both
    /// color helpers give it the town green.
    /// </summary>
    public static bool IsTownRole(RoleType role)
    {

        switch (role)
        {

            case RoleType.Sheriff:
            case RoleType.Doctor:
            case RoleType.Jailor:
            case RoleType.Escort:
            case RoleType.Civillian:
            case RoleType.Veteran:return true;

            default: return false;

        }
    }



    /// <summary>
    /// Uses the same faction grouping as GetNeededColorForText but returns the translucent panel
    /// tints. The Color32 values convert implicitly, so Jester's (249, 251, 91, 100) becomes
    /// roughly (0.98, 0.98, 0.36, 0.39). Unmatched values fall back to opaque white.
    /// </summary>
    public static Color GetNeededColorForPannel(RoleType roleType)
    {


        switch (roleType)
        {

            case RoleType.Sheriff:
            case RoleType.Doctor:
            case RoleType.Jailor:
            case RoleType.Escort:
            case RoleType.Civillian:
            case RoleType.RandomTown:
            case RoleType.Veteran:
                {
                    return greenPannelColor;
                }

            case RoleType.Godfather:
            case RoleType.Mafioso:
            case RoleType.Barman:
            case RoleType.Informer:
            case RoleType.RandomMafia:
                {
                    return redPannelColor;
                }


            case RoleType.Jester:
                {
                    return yellowPannelColor;
                }

            case RoleType.Witch:
                {
                    return purplePannelColor;
                }

            case RoleType.NeutralEvil:
            case RoleType.NeutralInnocent:
                {
                    return greyPannelColor;
                }


            case RoleType.SerialKiller:
                {
                    return bluePannelColor;
                }

            case RoleType.Arsonist:
                {
                    return orangePannelColor;
                }


                

        }

        return Color.white;
    }


    public static string GetNeededString(RoleType roletype)
    { 
        // Looks up the PrivateStuff object in the scene on every call and uses its isRomanian flag
        // to choose between two name tables. Both switches list the same role cases, so only the
        // returned text differs.
        if(GameObject.FindObjectOfType<PrivateStuff>().isRomanian)
        {
            switch (roletype)
            {
                case RoleType.SerialKiller:
                    return "Serial Killer";
                

                case RoleType.Godfather:
                    return "Killer Jmecher";

                case RoleType.Civillian:
                    return "Fof";

                case RoleType.Barman:
                    return "Qurva Rea";

                case RoleType.Doctor:
                    return "Doctor";

                case RoleType.Escort:
                    return "Qurva Buna";

                case RoleType.Informer:
                    return "Informer";

                case RoleType.Jailor:
                    return "Jailor";

                case RoleType.Jester:
                    return "Sinucigas";

                case RoleType.Mafioso:
                    return "Killer";

                case RoleType.Sheriff:
                    return "Politist";

                case RoleType.Witch:
                    return "Vrajitoare";

                case RoleType.RandomTown:
                    return "Random Town";

                case RoleType.RandomMafia:
                    return "Random Mafia";

                case RoleType.NeutralEvil:
                    return "Neutral Evil";

                case RoleType.NeutralInnocent:
                    return "Neutral Innocent";

                case RoleType.Veteran:
                    return "Veteran";

                case RoleType.Arsonist:
                    return "Arsonist";

            }
        }
        else
        {


            switch (roletype)
            {
                case RoleType.SerialKiller:
                    return "Serial Killer";

                case RoleType.Godfather:
                    return "Godfather";

                case RoleType.Civillian:
                    return "Civillian";

                case RoleType.Barman:
                    return "Barman";

                case RoleType.Doctor:
                    return "Doctor";

                case RoleType.Escort:
                    return "Escort";

                case RoleType.Informer:
                    return "Informer";

                case RoleType.Jailor:
                    return "Jailor";

                case RoleType.Jester:
                    return "Jester";

                case RoleType.Mafioso:
                    return "Mafioso";

                case RoleType.Sheriff:
                    return "Sheriff";

                case RoleType.Witch:
                    return "Witch";

                case RoleType.RandomTown:
                    return "Random Town";

                case RoleType.RandomMafia:
                    return "Random Mafia";

                case RoleType.NeutralEvil:
                    return "Neutral Evil";

                case RoleType.NeutralInnocent:
                    return "Neutral Innocent";

                case RoleType.Veteran:
                    return "Veteran";

                case RoleType.Arsonist:
                    return "Arsonist";

            }
        }

        // Reached when the chosen switch has no case for the value, for example an out-of-range
        // int cast by the constructor.
        return "Not Set";


    }

    /// <summary>
    /// Fills a role card. obj must carry an Image for the panel, its first child a Text for the
    /// name and its second child a Text for the description. Children are found by sibling order,
    /// so reordering them in the hierarchy swaps which Text receives which value.
    /// </summary>
    public static void SetRoleDetails(GameObject obj,RoleType type)
    {


        Text descText = obj.transform.GetChild(1).gameObject.GetComponent<Text>();
        Text nameText = obj.transform.GetChild(0).gameObject.GetComponent<Text>();

        // The panel tint and the name color come from the same RoleType, so a Witch card, for
        // example, gets a translucent purple panel with a magenta name.
        obj.GetComponent<Image>().color = GetNeededColorForPannel(type);
        nameText.color = GetNeededColorForText(type);

        // Each card calls GetNeededString once, so filling several cards repeats the scene lookup
        // of PrivateStuff for each one.
        nameText.text = GetNeededString(type);
        descText.text = GetNeededDescription(type);
    }


    /// <summary>
    /// Returns a fixed description per role; unlike GetNeededString it does not consult the
    /// isRomanian flag.
    /// </summary>
    public static string GetNeededDescription(RoleType type)
    {


        switch(type)
        {
            


            case RoleType.SerialKiller:
                return "Serial Killer is a killing role. Each night he has the ability to kill someone. If he is roleblocked, he will instead kill the roleblocker. " +
                    "He wins by killing the mafia and the town. He can win with the witch.";

           
            case RoleType.Godfather:
                return "Godfather is the head of the mafia. He doesn't kill, but he says who is the target of the mafioso each night. If no mafioso are alive, he will become a mafioso. Wins by killing anyone who would oppose mafia.";
            

            case RoleType.Civillian:
                return "Civillian is...a role. He likes town because he lives there, and can vote. He can't to anything at night. Wins by lynching all the bad guys.";
            

            case RoleType.Barman:
                return "Barman is a mafia role. Each night he blocks someone's action. The target will know that he was roleblocked. Blocking a serial killer will make the serial killer attack the barman. If no mafioso is alive, he will become one.";
            
            case RoleType.Doctor:
                return "Doctor is a town role. Each night, he proctects someone from attacks, healing them. He must kill the bad guys by voting them at day.";
            

            case RoleType.Escort:
                return "Escort is a town role. Each night, he blocks someone. Blocking a serial killer will make the serial killer attack the escort. Wins by lynching all the bad guys.";
           


            case RoleType.Informer:
                return "Informer is a mafia role. Each night, he finds the exact role of someone. If no mafioso is alive, he will become one. Wins by killing anyone who would oppose mafia.";
            

            case RoleType.Jailor:
                return "Jailor is a powerfull town role. He blocks someone each night, and everybody else will know who was blocked.  Jailing a serial killer will make the serial killer attack the jailor. Wins by lynching all the bad guys.";
            

            case RoleType.Jester:
                return "Jester is an evil role. He wins by getting killed at day. After he is killed, he may kill anyone else the night after his death.";
           


            case RoleType.Mafioso:
                return "Mafioso is a mafia role. He kills someone each night. If there is a godfather alive, the godfather might say who the mafioso target is. Wins by killing anyone who would oppose mafia.";

            case RoleType.Sheriff:
                return "Sheriff is a town investigative role. Each night, he checks someone's role. He knows if the target is mafia, serial killer or unsuspicious. IF the sheriff is blocked, he knows the opposite result.";
      

            case RoleType.Witch:
                return "Witch is an evil role. Each night, the witch changes someone target. The first person targeted will be the person whose target will be changed, and the second target will be the first person's target. Witch can't be roleblocked. Witch will also know the role of the first target. Wins by making the town lose.";
 
            // The group entries describe which concrete roles they may stand for rather than an
            // ability of their own.
            case RoleType.RandomTown:
                return "Can be a jailor,sheriff, doctor, escort or civillian";
           
            case RoleType.RandomMafia:
                return "Can be godfather, mafioso, informer or barman";

            case RoleType.NeutralEvil:
                return "Can be jester or witch, or a serial killer if that person has a serial killer favor.";

            case RoleType.NeutralInnocent:
                return "Can be an amnesiac";

            case RoleType.Veteran:
                return "The veteran can alert in 3 nights, as he wishes. If he is on alert, he kills anyone who visits him, and he is invulnerable that night. He wins by lynching all the bad guys.";

            case RoleType.Arsonist:
                return "The arsonist has to options each night. He can either douse someone in gasoline each night, by targeting them, or he can kill all the doused targets, by selecting himself. A doused target " +
                    "will appear to be an arsonist to a sheriff check. Wins by killing every oposing roles. Can win with witch.";




        }


        // Fallback for any value without a case, matching the fallback text of GetNeededString.
        return "Not Set";
    }
}
