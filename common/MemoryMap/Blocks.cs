/*
 * Declares the shared blocks: each outer class names its map file through SharedBlock, and its
 * nested Fields class fixes the block's layout by field order, a double taking 8 bytes and a
 * string 64.
 */
namespace MemoryMap
{
    public class EnviroData : SharedBlock<EnviroData.Fields>
    {
        public class Fields { public double IsDark; }
    }

    public class AcfSystemsData : SharedBlock<AcfSystemsData.Fields>
    {
        public class Fields { public double Battery1PowerOn, Battery2PowerOn; }
    }

    public class AnnunciatorData : SharedBlock<AnnunciatorData.Fields>
    {
        public class Fields { public double CWL1, CWL2, CWL3, CWL4, CWL5, CWL6, CWL7, CWL8, CWL9, CWL10, CWL11, CWL12, CWL13; }
    }

    public class MiscData : SharedBlock<MiscData.Fields>
    {
        public class Fields { public string Simulator = ""; }
    }

    public class EngineData : SharedBlock<EngineData.Fields>
    {
        public class Fields { public double Torque1, TorqueBug1, TorqueLed1; }
    }

    /// <summary>The pressed button's name; an instrument removes a press it handles.</summary>
    public class ButtonData : SharedBlock<ButtonData.Fields>
    {
        public class Fields { public string ButtonPressed = ""; }

        public static void getButtonPress()
        {
            // openOrCreate and initialize must have run first, since read goes through the view
            // they set up; afterwards data.ButtonPressed holds the current press or an empty
            // string.
            read();
        }

        public static void removeButtonPress()
        {
            // Offset 0 is the slot of ButtonPressed, the only field; the local copy is cleared
            // too, so data agrees with the block without another read.
            writeText(0, "");
            data.ButtonPressed = "";
        }
    }
}
