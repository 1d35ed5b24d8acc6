using System;

namespace EvvaTro.Shared.TalredexLogAdvice
{
    /// <summary>
    /// Marca una classe per il log dei suoi costruttori e metodi privati o protetti.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SampleConcernClassAttribute : Attribute
    {
        public bool ConcernConstructor { get; set; }
        public bool ConcernPrivate { get; set; }
        public bool ConcernProtected { get; set; }
    }
}
