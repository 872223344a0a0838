using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// GameHelperPC2's rules that login rewards, the day change, gifts and the claw's grip rest on.
public class GameRulesTests
{
    [Fact]
    public void Check_in_date_is_the_same_all_day_and_changes_at_midnight()
    {
        DateTime morning = GameHelperPC2.convert_to_check_in_date(new DateTime(2016, 3, 1, 0, 1, 0));
        DateTime night = GameHelperPC2.convert_to_check_in_date(new DateTime(2016, 3, 1, 23, 59, 59));
        DateTime next = GameHelperPC2.convert_to_check_in_date(new DateTime(2016, 3, 2, 0, 0, 0));

        Assert.Equal(morning, night);
        Assert.NotEqual(night, next);
    }

    [Fact]
    public void Total_change_amount_adds_only_the_given_resource()
    {
        PlayerResourceChangeData[] changes =
        {
            new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, 5),
            new PlayerResourceChangeData(PlayerResourceType.CurrencyLimited, 7),
            new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, 3)
        };

        Assert.Equal(8, GameHelperPC2.total_change_amount(changes, PlayerResourceType.CurrencyPremium));
        Assert.Equal(0, GameHelperPC2.total_change_amount(changes, PlayerResourceType.CurrencyPrimary));
    }

    [Fact]
    public void Close_objects_are_those_within_the_radius_and_the_closest_is_the_nearest_of_them()
    {
        TestWorld.reset();
        Collider claw = TestWorld.add<SphereCollider>(null, "Claw");
        List<WorldObject> objects = new List<WorldObject> { prize(5f), prize(1f), prize(2f) };

        Assert.Equal(new[] { objects[1], objects[2] }, GameHelperPC2.get_close_objects(claw, objects, 3f));
        Assert.Same(objects[1], GameHelperPC2.calculate_closest_collision(claw, objects, 3f));
        Assert.Null(GameHelperPC2.calculate_closest_collision(claw, objects, 0.5f));
    }

    static WorldObject prize(float x)
    {
        GameObject go = new GameObject("Prize", typeof(SphereCollider), typeof(Rigidbody), typeof(MeshRenderer));
        go.transform.position = new Vector3(x, 0f, 0f);
        return go.AddComponent<WorldObject>();
    }
}
