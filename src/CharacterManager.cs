/*
 * Drives a customizable character: it swaps part meshes by enabling one named child under each
 * part root, recolors or replaces the part materials, plays voice clips per CharacterEvent, fires
 * Animator triggers and moves along a WaypointSystem path. The position and rotation captured in
 * Awake are what GotoLevel, CancelMovementOnPath and ResetAnimation restore. Waypoint events are
 * hooked in Start and unhooked in OnDisable. CharacterVoiceManager holds the clip arrays that
 * PlaySound looks up by event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterManager : MonoBehaviour {
  public string CharacterId;

  public Transform HairRoot;
  public Transform BeardRoot;
  public Transform MustacheRoot;
  public Transform ShoesRoot;
  public Transform ScarfRoot;

  /// <summary>
  /// Built fresh on each access from every child of ScarfRoot, so a child without a
  /// SkinnedMeshRenderer adds a null entry.
  /// </summary>
  public List<SkinnedMeshRenderer> ScarfRenderers {
    get {
      var scarfRenderers = new List<SkinnedMeshRenderer>();
      for (int i = 0; i < ScarfRoot.childCount; i++) {
        scarfRenderers.Add(ScarfRoot.GetChild(i).GetComponent<SkinnedMeshRenderer>());
      }

      return scarfRenderers;
    }
  }


  public Material SkinMaterial;
  public Material HairMaterial;
  public Material ShirtMaterial;
  public Material PantsMaterial;
  public Material ShoesMaterial;
  public Material ScarfMaterial;
  public SkinnedMeshRenderer ShirtRenderer;
  public SkinnedMeshRenderer PantsRenderer;

  public CharacterVoiceManager CharacterVoices;

  [Range(0, 100)] public float MoreCoinPercent;
  [Range(0, 100)] public float LowerFuelConsumptionPercent;

  [Range(0, 3)] public int AdditionalHealth;

  /// <summary>
  /// Passed to WaypointSystem as the path speed, together with CharacterId, by StartMovementOnPath.
  /// </summary>
  public float MovementSpeed = 4f;
  public string AbilityTitle = "NORMAL_DRIVER";

  private PlaySFX _audioSource;
  private Animator _animator;

  public bool DontUpdateVelocity { get; set; }

  private Vector3 _firstPosition;
  private Quaternion _firstRotation;


  private void Awake() {
    _audioSource = GetComponent<PlaySFX>();
    _animator = GetComponent<Animator>();

    // Captured once; later moves never update these, so every restore returns to the spawn pose.
    _firstPosition = transform.position;
    _firstRotation = transform.rotation;
  }

  // Use this for initialization
  // ReSharper disable once UnusedMember.Local
  private void Start() {
    WaypointSystem.Instance.OnMovementCompleted += MovementWasFinished;
    WaypointSystem.Instance.OnMovementCanceled += MovementWasCanceled;
    WaypointSystem.Instance.OnNodeFinished += NodeWasFinished;
  }

  // ReSharper disable once UnusedMember.Local
  private void OnDisable() {
    WaypointSystem.Instance.OnMovementCompleted -= MovementWasFinished;
    WaypointSystem.Instance.OnMovementCanceled -= MovementWasCanceled;
    WaypointSystem.Instance.OnNodeFinished -= NodeWasFinished;
  }

  /// <summary>
  /// Freezes the animator and puts the character back at its first position; rotation is left as it
  /// is.
  /// </summary>
  public void GotoLevel() {
    SetAnimationState(false);

    transform.position = _firstPosition;
  }

  public void SetAnimationState(bool state) {
    _animator.enabled = state;
  }

  public void DisableModelRoots() {
  }


  /// <summary>
  /// change the color and detail texture of a part, or assign a new material to it
  /// </summary>
  /// <param name="part"></param>
  /// <param name="color"></param>
  /// <param name="texture"></param>
  /// <param name="material"></param>
  public void ChangeColor(CustomizeItem part, Color color, Texture texture, Material material = null) {
    Material partMaterial = null;

    // Hair and HairColor share HairMaterial, and Shoes and ShoesColor share ShoesMaterial; Beard,
    // Mustache and items without a case leave partMaterial null, so nothing changes.
    switch (part) {
      case CustomizeItem.Skin:
        partMaterial = SkinMaterial;
        break;
      case CustomizeItem.Hair:
      case CustomizeItem.HairColor:
        partMaterial = HairMaterial;
        break;
      case CustomizeItem.Shirt:
        // A given material replaces the renderer's whole material array with that one material and
        // is kept as ShirtMaterial for later recolors. The method then returns before color and
        // texture are applied.
        if (material != null) {
          partMaterial = ShirtMaterial = material;

          var mats = new[] {
            partMaterial
          };


          ShirtRenderer.materials = mats;
          return;
        }

        partMaterial = ShirtMaterial;

        break;
      case CustomizeItem.Pants:

        // Same replace-and-return path as the shirt, kept in PantsMaterial.
        if (material != null) {
          partMaterial = PantsMaterial = material;
          var mats = new[] {
            partMaterial
          };


          PantsRenderer.materials = mats;
          return;
        }

        partMaterial = PantsMaterial;
        break;
      case CustomizeItem.Shoes:
      case CustomizeItem.ShoesColor:
        partMaterial = ShoesMaterial;
        break;
      case CustomizeItem.Scarf:
      case CustomizeItem.ScarfColors:
        // Scarf and ScarfColors both take the replace path when a material is given; otherwise
        // they recolor ScarfMaterial.
        if (material != null) {
          partMaterial = ScarfMaterial = material;
          var mats = new[] {
            partMaterial
          };


          // Every scarf child gets the same single-entry array.
          foreach (var scarfRenderer in ScarfRenderers) {
            scarfRenderer.materials = mats;
          }

          return;
        }

        partMaterial = ScarfMaterial;
        break;
    }
    // Recoloring edits the material object itself, so every renderer using that material changes
    // with it.
    if (partMaterial != null) {
      // The detail texture is set even when texture is null, which clears any earlier one.
      partMaterial.SetTexture("_DetailTex", texture);
      partMaterial.color = color;
    }
  }

  /// <summary>
  /// change a part mesh, disables all children of the part root and activates the named one
  /// </summary>
  /// <param name="part"></param>
  /// <param name="partName"></param>
  public void ChangePart(CharacterPart part, string partName) {
    // Parts are hidden first, so an unknown partName leaves every child of that root inactive.
    DisableAllParts(part);

    var partRoot = GetPartRoot(part);
    if (partRoot == null) {
      return;
    }




    // Transform.Find matches a child by name, or a path such as "a/b", below the root.
    var partTransform = partRoot.Find(partName);

    if (partTransform != null) {
      partTransform.gameObject.SetActive(true);
    }
  }

  /// <summary>
  /// Only the five mesh items are forwarded; color items such as HairColor do nothing here.
  /// </summary>
  public void ChangePart(CustomizeItem partItem, string partName) {
    switch (partItem) {
      case CustomizeItem.Hair:
        ChangePart(CharacterPart.Hair, partName);
        break;
      case CustomizeItem.Beard:
        ChangePart(CharacterPart.Beard, partName);
        break;
      case CustomizeItem.Mustache:
        ChangePart(CharacterPart.Mustache, partName);
        break;
      case CustomizeItem.Shoes:
        ChangePart(CharacterPart.Shoes, partName);
        break;
      case CustomizeItem.Scarf:
        ChangePart(CharacterPart.Scarf, partName);
        break;
    }
  }

  private Transform GetPartRoot(CharacterPart part) {
    Transform partRoot = null;

    switch (part) {
      case CharacterPart.Hair:
        partRoot = HairRoot;
        break;
      case CharacterPart.Beard:
        partRoot = BeardRoot;
        break;
      case CharacterPart.Mustache:
        partRoot = MustacheRoot;
        break;
      case CharacterPart.Shoes:
        partRoot = ShoesRoot;
        break;
      case CharacterPart.Scarf:
        partRoot = ScarfRoot;
        break;
    }

    return partRoot;
  }

  /// <summary>
  /// Deactivates only the direct children; a null root, from an unmapped part, is skipped.
  /// </summary>
  private void DisableAllParts(CharacterPart part) {
    var partRoot = GetPartRoot(part);
    if (partRoot == null) {
      return;
    }



    for (var i = 0; i < partRoot.childCount; i++) {
      partRoot.GetChild(i).gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Beard and Mustache share HairMaterial; plain Shoes and Scarf fall to the default and return
  /// null, and only ShoesColor and ScarfColors return those materials.
  /// </summary>
  public Material GetMaterialByItemType(CustomizeItem itemType) {
    switch (itemType) {
      case CustomizeItem.Hair:
      case CustomizeItem.Mustache:
      case CustomizeItem.Beard:
      case CustomizeItem.HairColor:
        return HairMaterial;
      case CustomizeItem.Skin:
        return SkinMaterial;
      case CustomizeItem.Shirt:
        return ShirtMaterial;
      case CustomizeItem.Pants:
        return PantsMaterial;
      case CustomizeItem.ShoesColor:
        return ShoesMaterial;
      case CustomizeItem.ScarfColors:
        return ScarfMaterial;
      default:
        return null;
    }
  }

  public void PlaySound(CharacterEvent characterEvent) {
    // MusicChanged voice lines are skipped while the Moharam theme is active.
    if (characterEvent == CharacterEvent.MusicChanged && GameThemeManager.Instance.CurrentTheme == GameThemeManager.Theme.Moharam) {
      return;
    }
    // A line already playing is never interrupted; the new event is dropped, not queued.
    if (_audioSource == null || _audioSource.IsPlaying) {
      return;
    }




    var clips = CharacterVoices.GetClipsByEvent(characterEvent);
    // Events with no clips, or with no case in GetClipsByEvent, stay silent.
    if (clips == null || clips.Length < 1) {
      return;
    }

    // The whole clip array is handed to PlaySFX before Play(1).
    _audioSource.AudioClips = clips;

    _audioSource.Play(1);

  }


  public void StartMovementOnPath() {
    WaypointSystem.Instance.StartCharacterMovementPath(transform, MovementSpeed, CharacterId, false, true, null);
  }

  /// <summary>
  /// Stops the waypoint operation and snaps back to the spawn position and rotation.
  /// </summary>
  public void CancelMovementOnPath() {
    WaypointSystem.Instance.CancelCurrentMovementOperation();

    transform.position = _firstPosition;
    transform.rotation = _firstRotation;
  }

  private void MovementWasFinished() {

  }

  private void MovementWasCanceled() {

  }

  private void NodeWasFinished(WaypointNode node) {

  }


  public void ResetAnimation() {
    StartCoroutine(ResetingAnimation());
  }

  private bool _resetingAnimation;

  /// <summary>
  /// Rebinds the animator to its default state and restores the spawn pose through
  /// CancelMovementOnPath. It keeps _resetingAnimation true for two seconds.
  /// </summary>
  private IEnumerator ResetingAnimation() {





    _animator.Rebind();

    transform.rotation = _firstRotation;

    CancelMovementOnPath();

    _resetingAnimation = true;

    yield return new WaitForSeconds(2);

    _resetingAnimation = false;

  }

  public CharacterAnimation LastAnimation { get; private set; }

  public void PlayAnimation(CharacterAnimation anim) {
    // Repeating the last animation is ignored; since LastAnimation starts at the enum's default
    // value, a first request for that value is ignored too.
    if (anim == LastAnimation) {
      return;
    }



    // The previous trigger is cleared so a trigger the Animator has not yet used cannot fire after
    // the new one; the trigger names must match the enum names.
    _animator.ResetTrigger(LastAnimation.ToString());
    _animator.SetTrigger(anim.ToString());

    LastAnimation = anim;
  }
}

/// <summary>
/// voice clips of a character, set up per character event
/// </summary>
[System.Serializable]
public class CharacterVoiceManager {
  /// <summary>
  /// Each array holds one event's clips; GetClipsByEvent maps each CharacterEvent case to the field
  /// of the same name.
  /// </summary>
  public AudioClip[] SelectCharacter;
  public AudioClip[] GameStart;
  public AudioClip[] WrongLoad;


  public AudioClip[] PickupFuel;
  public AudioClip[] FuelAlarm;

  public AudioClip[] PoliceChase;
  public AudioClip[] TurnOnCar;

  public AudioClip[] RejectParkPlace;

  public AudioClip[] PickupLoad;
  public AudioClip[] PickupOrange;
  public AudioClip[] PickupTomato;
  public AudioClip[] PickupCucumber;
  public AudioClip[] PickupGrap;
  public AudioClip[] PickupBanana;
  public AudioClip[] PickupApple;
  public AudioClip[] PickupPeach;
  public AudioClip[] EmptyingLoad;

  public AudioClip[] DodgeTruck;
  public AudioClip[] CrushedByTruck;

  public AudioClip[] Accident;
  public AudioClip[] DoneDuty;
  public AudioClip[] NotDoneDuty;
  public AudioClip[] TimeExpired;

  public AudioClip[] CollidePassers;
  public AudioClip[] RunOutOfFuel;
  public AudioClip[] Hoot;

  public AudioClip[] MusicChanged;


  public AudioClip[] TooMuchOvertakes;


  public AudioClip[] CollideObstacles;


  public AudioClip[] NoMoreSpace;


  public AudioClip[] Penalized;


  public AudioClip[] Busted;


  /// <summary>
  /// Events without a case return null; PlaySound treats null and empty arrays alike.
  /// </summary>
  public AudioClip[] GetClipsByEvent(CharacterEvent characterEvent) {
    switch (characterEvent) {

      case CharacterEvent.GameStart:
        return GameStart;
      case CharacterEvent.WrongLoad:
        return WrongLoad;
      case CharacterEvent.PickupFuel:
        return PickupFuel;
      case CharacterEvent.TurnOnCar:
        return TurnOnCar;
      case CharacterEvent.RejectParkPlace:
        return RejectParkPlace;
      case CharacterEvent.PickupLoad:
        return PickupLoad;
      case CharacterEvent.DodgeTruck:
        return DodgeTruck;
      case CharacterEvent.CrushedByTruck:
        return CrushedByTruck;
      case CharacterEvent.Accident:
        return Accident;
      case CharacterEvent.DoneDuty:
        return DoneDuty;
      case CharacterEvent.TimeExpired:
        return TimeExpired;
      case CharacterEvent.CollidePassers:
        return CollidePassers;
      case CharacterEvent.RunOutOfFuel:
        return RunOutOfFuel;
      case CharacterEvent.Hoot:
        return Hoot;
      case CharacterEvent.MusicChanged:
        return MusicChanged;
      case CharacterEvent.TooMuchOvertakes:
        return TooMuchOvertakes;
      case CharacterEvent.CollideObstacles:
        return CollideObstacles;
      case CharacterEvent.NoMoreSpace:
        return NoMoreSpace;
      case CharacterEvent.Penalized:
        return Penalized;
      case CharacterEvent.Busted:
        return Busted;
      case CharacterEvent.EmptyingLoad:
        return EmptyingLoad;
      case CharacterEvent.PickupOrange:
        return PickupOrange;
      case CharacterEvent.PickupTomato:
        return PickupTomato;
      case CharacterEvent.PickupCucumber:
        return PickupCucumber;
      case CharacterEvent.FuelAlarm:
        return FuelAlarm;
      case CharacterEvent.PoliceChase:
        return PoliceChase;
      case CharacterEvent.PickupGrap:
        return PickupGrap;
      case CharacterEvent.PickupBanana:
        return PickupBanana;
      case CharacterEvent.PickupApple:
        return PickupApple;
      case CharacterEvent.PickupPeach:
        return PickupPeach;
      case CharacterEvent.NotDoneDuty:
        return NotDoneDuty;
      case CharacterEvent.SelectCharacter:
        return SelectCharacter;


      default:
        return null;
    }
  }
}
