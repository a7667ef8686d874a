/*
 * Metadata that blends with another metadata by factor f: untyped through object, and typed as U
 * through the generic interface.
 */
namespace FluffyUnderware.Curvy
{
    public interface ICurvyInterpolatableMetadata : ICurvyMetadata
    {
        object Value { get; }
        object InterpolateObject(ICurvyMetadata b, float f);
    }
    
    public interface ICurvyInterpolatableMetadata<U> : ICurvyInterpolatableMetadata
    {
        U Interpolate(ICurvyMetadata b, float f);
        
    }

}
