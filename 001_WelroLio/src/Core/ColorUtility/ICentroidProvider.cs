/*
 * Holds a list of Centroid objects, checks for one by number and returns it, and finds the
 * centroid closest to a D50 Lab value.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorUtility;

namespace WelroLio.Core.ColorUtility
{
    public interface ICentroidProvider
    {
        List<Centroid> Centroids { get; }
        bool HasCentroid(int centroidNumber);
        Centroid GetCentroid(int centroidNumber);
        Centroid GetClosestCentroid(ColorValueLab d50Lab);
    }
}
