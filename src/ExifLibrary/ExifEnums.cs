/*
 * Named values for EXIF tag fields, each backed by ushort or byte so that a raw field value casts
 * straight to a member. Serializable lets these types take part in .NET serialization. Several GPS
 * enums store an ASCII letter as their byte value.
 */
using System;

namespace ExifLibrary
{
    [Serializable]
    public enum ExposureMode : ushort
    {
        /// <summary>
        /// Members without an initializer count up from zero, so Auto is 0, Manual 1 and
        /// AutoBracket 2; the same rule numbers the other enums that set no values.
        /// </summary>
        Auto,
        Manual,
        AutoBracket,
    }

    [Serializable]
    public enum FileSource : byte
    {
        /// <summary>
        /// Only this value is named. Any other byte still casts to FileSource without error but has
        /// no name, and Enum.IsDefined returns false for it.
        /// </summary>
        DSC = 0x03,
    }

    [Serializable]
    public enum GPSAltitudeRef : byte
    {
        AboveSeaLevel,
        BelowSeaLevel,
    }

    [Serializable]
    public enum GPSDifferential : ushort
    {
        MeasurementWithoutDifferentialCorrection,
        DifferentialCorrectionApplied,
    }

    [Serializable]
    public enum GPSDirectionRef : byte
    {
        /// <summary>
        /// The char cast stores the letter's character code, so a one-letter ASCII field read as a
        /// byte maps directly to a member.
        /// </summary>
        TrueDirection = (byte)'T',
        MagneticDirection = (byte)'M',
    }

    [Serializable]
    public enum GPSDistanceRef : byte
    {
        Kilometers = (byte)'K',
        Miles = (byte)'M',
        Knots = (byte)'N',
    }

    [Serializable]
    public enum GPSLatitudeRef : byte
    {
        North = (byte)'N',
        South = (byte)'S',
    }

    [Serializable]
    public enum GPSLongitudeRef : byte
    {
        West = (byte)'W',
        East = (byte)'E',
    }

    [Serializable]
    public enum GPSMeasureMode : byte
    {
        TwoDimensional = (byte)'2',
        ThreeDimensional = (byte)'3',
    }

    [Serializable]
    public enum GPSSpeedRef : byte
    {
        KilometersPerHour = (byte)'K',
        MilesPerHour = (byte)'M',
        Knots = (byte)'N',
    }

    [Serializable]
    public enum GPSStatus : byte
    {
        MeasurementInProgress = (byte)'A',
        MeasurementInteroperability = (byte)'V',
    }

    [Serializable]
    public enum GainControl : ushort
    {
        None,
        LowGainUp,
        HighGainUp,
        LowGainDown,
        HighGainDown,
    }

    [Serializable]
    public enum PhotometricInterpretation : ushort
    {
        RGB = 2,
        YCbCr = 6,
    }

    [Serializable]
    public enum PlanarConfiguration : ushort
    {
        ChunkyFormat = 1,
        /// <summary>
        /// Takes the value after ChunkyFormat, so PlanarFormat is 2.
        /// </summary>
        PlanarFormat,
    }

    [Serializable]
    public enum ResolutionUnit : ushort
    {
        /// <summary>
        /// Numbering starts at 2, so a raw value of 1 casts to no named member.
        /// </summary>
        Inches = 2,
        Centimeters = 3,
    }

    [Serializable]
    public enum Saturation : ushort
    {
        Normal,
        Low,
        High,
    }

    [Serializable]
    public enum SceneCaptureType : ushort
    {
        Standard,
        Landscape,
        Portrait,
        NightScene,
    }

    [Serializable]
    public enum SceneType : byte
    {
        DirectlyPhotographedImage = 0x01,
    }

    [Serializable]
    public enum Sharpness : ushort
    {
        Normal,
        Soft,
        Hard,
    }

    [Serializable]
    public enum SubjectDistanceRange : ushort
    {
        Unknown,
        Macro,
        CloseView,
        DistantView,
    }

    [Serializable]
    public enum WhiteBalance : ushort
    {
        Auto,
        Manual,
    }

    [Serializable]
    public enum YCbCrPositioning : ushort
    {
        Centered = 1,
        CoSited = 2,
    }
}
