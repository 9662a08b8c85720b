/*
 * Checks where AI trains are placed in mission and freeplay levels. Each test loads a scene
 * through the World helpers, then reads every DummyTrain ordered by train_id. Freeplay sets the
 * difficulty and an optional save file before loading, so one helper covers both generating trains
 * and loading them from a save.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class TrainTests : World
{
    /// <summary>
    /// Sorting by train_id lets slot arrays from separate loads be compared element by element.
    /// </summary>
    static DummyTrain[] Trains() => Object.FindObjectsOfType<DummyTrain>().OrderBy(t => t.train_id).ToArray();

    static (int, int)[] Slots() => Trains().Select(t => (t.train_id, t.start_cur)).ToArray();

    static DummyTrain[] Freeplay(int difficulty, string save = "")
    {
        Scenes.Freeplay("sequence_1", difficulty).loadFromFile = save;
        Level("level_1");
        return Trains();
    }

    [Fact]
    public void AI_trains_stand_in_their_seeded_slots_thinned_by_difficulty()
    {
        Level("mission_1");
        // full density: every slot but the black-listed id 2
        Assert.Equal(new[] { (1, 0), (3, 20), (4, 30) }, Slots());
        Assert.All(Trains(), t => Assert.Equal(PathAnalizer.PA.points[t.start_cur], t.transform.position));

        Freeplay(2);
        (int, int)[] hard = Slots();
        Assert.Equal(4, hard.Length);
        // A second hard load must give the same slots, so placement repeats from load to load.
        Freeplay(2);
        Assert.Equal(hard, Slots());

        Freeplay(0);
        Assert.Equal(0.05f, Find<DummyTrainGenerator_v2>("DummyTrainGenerator").propability);
        // A lower difficulty may drop trains, but only into slots the hard run also used.
        Assert.Subset(hard.ToHashSet(), Slots().ToHashSet());
    }

    [Fact]
    public void A_save_loads_back_its_AI_trains_target_and_time_of_day_instead_of_generating()
    {
        PlayerPrefs.SetFloat("Version", 1.5f);
        Scenes.Freeplay("sequence_1", 2).time_of_day = 2;
        controls ctrl = Level("level_1");
        Field("currentTarget").SetValue(ctrl, 1);
        var saved = Trains().Select(t => (t.name, t.sourceName, t.start_cur, t.transform.position)).ToArray();
        DataPersistenceManager.DPM.Save("train_tests.json");

        // at full density a generation would add four trains
        DummyTrain[] loaded = Freeplay(2, "train_tests.json");
        Assert.Equal(saved, loaded.Select(t => (t.name, t.sourceName, t.start_cur, t.transform.position)));
        // The expected values come from earlier in this test: currentTarget set to 1, time_of_day
        // to 2 and Version to 1.5 before the save.
        Assert.Equal(new object[] { 1, 2, 1.5f }, new[] { "currentTarget", "timeOfDay", "loadedVersion" }.Select(f => Field(f).GetValue(controls.CTRL)));
    }

    [Fact]
    public void Below_full_density_v2_keeps_electric_trains_under_power_and_makes_no_service_train()
    {
        DummyTrain[] trains = Freeplay(1);
        Assert.DoesNotContain(trains, t => t.sourceName == "dummy_service");
        // Every electric train must start at a point whose electricity value is above 0.5.
        Assert.All(trains.Where(t => t.is_electric), t => Assert.True(PathAnalizer.PA.electricity[t.start_cur] > 0.5f));
    }

    /// <summary>
    /// GetField returns null for an unknown name, so SetValue or GetValue on the result would
    /// throw.
    /// </summary>
    static FieldInfo Field(string name) => typeof(controls).GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
}
