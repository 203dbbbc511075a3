using System;
using UiPathCnv.Business.Sherpa;

namespace UiPathCnv.Models
{
    /// <summary>
    /// A class for binding start and end conversion callbacks.
    /// </summary>
    internal record StartEndCallback(Action Start, Action End) : IStartEndCallback;

    /// <summary>
    /// A class for binding all end conversion callbacks.
    /// </summary>
    internal record ProgessCallback(IStartEndCallback Convert, IStartEndCallback Link, 
                                    IStartEndCallback Arrangement, IStartEndCallback Save) : IProgessCallback;
}
