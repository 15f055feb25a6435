/*
 * Picks a random display name for each test spawner from a fixed static list when the component
 * wakes.
 */
using UnityEngine;

public class TestPlayerLobbySpawner : MonoBehaviour
{
    public string Name;
    void Awake()
    {
        // Random.Range with int arguments excludes the upper bound, so the index covers 0 to
        // Length - 1; two spawners can draw the same name, since nothing removes a drawn entry.
        Name = Names[Random.Range(0, Names.Length)];
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Static, so one array is shared by every instance.
    /// </summary>
    private static string[] Names = new string[]
    {
        "Bob", "Jordan", "Vina Vandermark", "Maxwell Maisch", "Kendall Kite", "Kendal Kitchen", "Elijah Eshelman",
        "Eduardo Eacret", "Katelin Kutz", "Jeri Jury", "Argelia Amann", "Jennine Jordahl", "Lupita Levitt", "Roxane Rising",
        "Marissa Mccleary", "Raguel Reagan", "Erin Edmonds", "Rebeca Ristow", "Yoko Yaple", "Shasta Sack",
        "Ehtel Eckler", "Laurene Laver", "Flavia Folkes", "Gayle Gomer", "Vicenta Vanek", "Erick Elling",
        "Bula Blackford", "Arlena Amin", "Destiny Dey", "Crystal Camire", "Maile Mukai", "Wilson Warr",
        "Hiroko Hyer", "Dalene Dehart", "Vanita Vannoy", "Helen Hutson", "Joyce Jennison", "Constance Carswell",
        "Boyce Browne", "Marni Mraz", "Honey Horstmann", "Leontine Lamont", "Gonzalo Godlewski", "Norma Narducci",
        "Henriette Hocking", "Seth Seiler", "Russ Rendon", "Elissa Ettinger", "Tangela Trainor", "Daria Deford",
        "Gretta Gomez", "Bret Barcia"
    };
}
