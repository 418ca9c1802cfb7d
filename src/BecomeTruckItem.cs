/*
 * Bonus pickup that, when caught by a "Player" collider, either adds 5 to the special-level timer
 * or turns the catcher's car into the truck whose id is IdInDatabase. The truck's power, handling,
 * braking and capacity start from the truck prefab's PlayerTruck values. They are replaced by the
 * player's saved values when GameManager holds an entry whose CarName matches.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// on player collision the player's car becomes a truck
/// </summary>
public class BecomeTruckItem : Bonus {
  public string IdInDatabase;

  // ReSharper disable once UnusedMember.Local
  protected override void Obtain(Collider catcher) {
    if (catcher == null || catcher.tag != "Player") {
      return;
    }

    if (GameManager.Instance.IsSpecialLevel) {
      SpecialLevelManager.Instance.IncreaseTime(5);
    }
    else {
      var converter = catcher.GetComponent<CarTruckConverter>();
      // A catcher without a CarTruckConverter gets nothing, yet Bonus still marks the item as
      // obtained afterwards.
      if (converter == null) {
        return;
      }

      GameObject truckObj = UserTruckManager.Instance.GetTruck(IdInDatabase);

      PlayerTruck playerTruck = truckObj.GetComponent<PlayerTruck>();

      var userTruckStatus = GameManager.Instance.PlayerTruckData
        .FirstOrDefault(x => x.CarName == IdInDatabase);

      var maxPower = playerTruck.Power;
      var maxHandling = playerTruck.Handling;
      var maxBraking = playerTruck.Braking;
      var maxCapacity = playerTruck.Capacity;

      if (userTruckStatus != null) {
        Utilities.GetAllCarAbilitiesAmounts(userTruckStatus, out maxPower, out maxHandling, out maxBraking,
          out maxCapacity);
      }

      converter.ConvertToTruck(truckObj, 20, maxPower, maxHandling, maxBraking,
        maxCapacity, playerTruck.EngineSound);
    }

  }
}
