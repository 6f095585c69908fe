/*
 * Holds a checked identifier string. Construction trims and lowercases the input, then throws
 * unless it has at least three dot-separated, non-empty segments made of lowercase ASCII letters,
 * digits and underscores. Parse throws on bad input, while TryParse, TryCreate and TryNormalize
 * report failure through their return value, and TryNormalize also returns the error text.
 * Equality and hashing compare the stored text ordinally.
 */
#nullable enable
using System;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
[JsonConverter(typeof(GameIdJsonConverter))]
public struct GameId : IEquatable<GameId>
{
    private const int MinimumSegmentCount = 3;

    [SerializeField]
    private string? value;

    [JsonConstructor]
    public GameId(string? value)
    {
        var normalized = Normalize(value);
        Validate(normalized);
        this.value = normalized;
    }

    public string Value => value ?? string.Empty;

    public bool IsEmpty => string.IsNullOrWhiteSpace(value);

    /// <summary>
    /// Runs the constructor again through TryParse, so a default instance reports false.
    /// </summary>
    public bool IsValid => !IsEmpty && TryParse(Value, out _);

    public static GameId Parse(string? rawValue)
    {
        return new GameId(rawValue);
    }

    public static bool TryParse(string? rawValue, out GameId id)
    {
        // The bare catch also covers the ArgumentNullException that Normalize throws for null, so
        // null input yields false and a default id.
        try
        {
            id = new GameId(rawValue);
            return true;
        }
        catch
        {
            id = default;
            return false;
        }
    }

    public static bool TryNormalize(string? rawValue, out string normalized, out string? error)
    {
        normalized = string.Empty;
        error = null;

        try
        {
            normalized = Normalize(rawValue);
            // Normalize throws only on null, so the catch exists to turn that case into the
            // exception's message.
            error = GetValidationError(normalized);
            return error == null;
        }
        catch (Exception exception)
        {
            error = exception.Message;
            return false;
        }
    }

    public bool TryGetNormalized(out GameId normalized, out string? error)
    {
        return TryCreate(Value, out normalized, out error);
    }

    public static bool TryCreate(string? rawValue, out GameId id, out string? error)
    {
        id = default;
        if (!TryNormalize(rawValue, out var normalized, out error))
            return false;

        // The constructor normalizes again, which leaves already trimmed, lowercase text
        // unchanged.
        id = new GameId(normalized);
        return true;
    }

    public static string Normalize(string? rawValue)
    {
        if (rawValue == null)
            throw new ArgumentNullException(nameof(rawValue));

        return rawValue.Trim().ToLowerInvariant();
    }

    public static void Validate(string? value)
    {
        var validationError = GetValidationError(value);
        if (validationError != null)
            throw new ArgumentException(validationError, nameof(value));
    }

    public static string? GetValidationError(string? value)
    {
        if (string.IsNullOrWhiteSpace(value))
            return "GameId cannot be empty.";

        // Normalize has already trimmed the value on the constructor path, so this check matters
        // only when GetValidationError is called directly.
        if (value!.Trim() != value)
            return $"Invalid GameId '{value}'. IDs must not contain leading or trailing whitespace.";

        // "core.country.x" splits into 3 segments and passes; "a.b" fails with 2; "core..x" has 3
        // segments but fails the empty-segment check below.
        var segments = value.Split('.');
        if (segments.Length < MinimumSegmentCount)
            return $"Invalid GameId '{value}'. IDs must contain at least {MinimumSegmentCount} dot-separated segments, like 'core.country.theonekingdom'.";

        for (var segmentIndex = 0; segmentIndex < segments.Length; segmentIndex++)
        {
            var segment = segments[segmentIndex];
            if (string.IsNullOrEmpty(segment))
                return $"Invalid GameId '{value}'. Segments cannot be empty.";

            for (var charIndex = 0; charIndex < segment.Length; charIndex++)
            {
                var c = segment[charIndex];
                // Uppercase letters are already lowercased by Normalize at this point, so a hyphen
                // or a non-ASCII letter still fails here.
                var isAllowed = (c >= 'a' && c <= 'z') ||
                                (c >= '0' && c <= '9') ||
                                c == '_';

                if (!isAllowed)
                    return $"Invalid GameId '{value}'. Use only lowercase ASCII letters, digits, underscores, and dots.";
            }
        }

        return null;
    }

    public bool Equals(GameId other)
    {
        // A default instance and one holding an empty string compare equal here, because Value
        // maps null to empty.
        return string.Equals(Value, other.Value, StringComparison.Ordinal);
    }

    public override bool Equals(object? obj)
    {
        return obj is GameId other && Equals(other);
    }

    public override int GetHashCode()
    {
        return StringComparer.Ordinal.GetHashCode(Value);
    }

    public override string ToString()
    {
        return Value;
    }

    public static bool operator ==(GameId left, GameId right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(GameId left, GameId right)
    {
        return !left.Equals(right);
    }
}
