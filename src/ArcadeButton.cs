/*
 * Turns a named button from Unity's legacy input manager into an InControl binding source, so a
 * PlayerAction can read it like any other control. Both GetState and GetValue poll
 * UnityEngine.Input.GetButton with the stored identifier. That identifier is the only thing Save
 * writes and Load reads back.
 */
using System.IO;
using InControl;

public class ArcadeButton : BindingSource {
    private string buttonIdentifier;

    public ArcadeButton(string button_identifier) {
        this.buttonIdentifier = button_identifier;
    }

    public override string DeviceName {
        get { return "Bombslinger Arcade"; }
    }

    public override string Name {
        get { return this.buttonIdentifier; }
    }

    public override BindingSourceType BindingSourceType {
        get { return BindingSourceType.UnknownDeviceBindingSource; }
    }

    public override InputDeviceClass DeviceClass {
        get { return InputDeviceClass.Unknown; }
    }

    public override InputDeviceStyle DeviceStyle {
        get { return InputDeviceStyle.Unknown; }
    }

    public override bool Equals(BindingSource other) {
        if (other == null) {
            return false;
        }

        // Two sources match when both the fixed device name and the button identifier agree, so
        // two instances built from the same identifier compare equal.
        if (this.DeviceName == other.DeviceName && this.Name == other.Name) {
            return true;
        }

        return false;
    }

    public override bool GetState(InputDevice inputDevice) {
        return UnityEngine.Input.GetButton(this.buttonIdentifier);
    }

    public override float GetValue(InputDevice inputDevice) {
        // The button is digital: held reads 1, released reads 0, with no values in between.
        if (UnityEngine.Input.GetButton(this.buttonIdentifier)) {
            return 1.0f;
        } else {
            return 0.0f;
        }
    }

    internal override void Save(BinaryWriter writer) {
        writer.Write(this.buttonIdentifier);
    }

    /// <summary>
    /// The format version is ignored; the string written by Save is read straight back as the
    /// identifier, so the two methods must stay in step.
    /// </summary>
    internal override void Load(BinaryReader reader, System.UInt16 dataFormatVersion) {
        this.buttonIdentifier = reader.ReadString();
    }
}
