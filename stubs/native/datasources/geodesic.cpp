// Stands in for the DataSources library's geodesic measures behind the auto length and area fields
// of geographic feature classes: ellipsoidal distance (Vincenty's inverse formula) and area (on the
// authalic sphere).
#include "datasources.h"
#include <cmath>

double GeodesicDistance(double a, double f, double lon1, double lat1, double lon2, double lat2)
{
	double b = a * (1 - f);
	double L = lon2 - lon1;
	double U1 = atan((1 - f) * tan(lat1)), U2 = atan((1 - f) * tan(lat2));
	double sinU1 = sin(U1), cosU1 = cos(U1), sinU2 = sin(U2), cosU2 = cos(U2);
	double lambda = L, sigma = 0, sinSigma = 0, cosSigma = 1, cos2Alpha = 1, cos2SigmaM = 0;
	for (int i = 0; i < 200; i++)
	{
		double sinL = sin(lambda), cosL = cos(lambda);
		sinSigma = sqrt(pow(cosU2 * sinL, 2) + pow(cosU1 * sinU2 - sinU1 * cosU2 * cosL, 2));
		if (sinSigma == 0)
			return 0;
		cosSigma = sinU1 * sinU2 + cosU1 * cosU2 * cosL;
		sigma = atan2(sinSigma, cosSigma);
		double sinAlpha = cosU1 * cosU2 * sinL / sinSigma;
		cos2Alpha = 1 - sinAlpha * sinAlpha;
		cos2SigmaM = cos2Alpha != 0 ? cosSigma - 2 * sinU1 * sinU2 / cos2Alpha : 0;
		double C = f / 16 * cos2Alpha * (4 + f * (4 - 3 * cos2Alpha));
		double prev = lambda;
		lambda = L + (1 - C) * f * sinAlpha * (sigma + C * sinSigma * (cos2SigmaM + C * cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM)));
		if (fabs(lambda - prev) < 1e-12)
			break;
	}
	double u2 = cos2Alpha * (a * a - b * b) / (b * b);
	double A = 1 + u2 / 16384 * (4096 + u2 * (-768 + u2 * (320 - 175 * u2)));
	double B = u2 / 1024 * (256 + u2 * (-128 + u2 * (74 - 47 * u2)));
	double dSigma = B * sinSigma * (cos2SigmaM + B / 4 * (cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM) -
		B / 6 * cos2SigmaM * (-3 + 4 * sinSigma * sinSigma) * (-3 + 4 * cos2SigmaM * cos2SigmaM)));
	return b * A * (sigma - dSigma);
}

// The ring's area on the sphere of the ellipsoid's surface, latitudes made authalic.
double GeodesicArea(double a, double f, const std::vector<std::pair<double, double>>& lonlat)
{
	size_t n = lonlat.size();
	if (n < 3)
		return 0;
	double e2 = f * (2 - f), e = sqrt(e2);
	auto q = [&](double phi) {
		double s = sin(phi);
		if (e == 0)
			return 2 * s;
		return (1 - e2) * (s / (1 - e2 * s * s) - log((1 - e * s) / (1 + e * s)) / (2 * e));
	};
	double qp = q(M_PI / 2);
	double R2 = a * a * qp / 2; // authalic radius squared
	double sum = 0;
	for (size_t i = 0; i < n; i++)
	{
		const auto& p1 = lonlat[i];
		const auto& p2 = lonlat[(i + 1) % n];
		double b1 = asin(std::max(-1.0, std::min(1.0, q(p1.second) / qp)));
		double b2 = asin(std::max(-1.0, std::min(1.0, q(p2.second) / qp)));
		double dl = p2.first - p1.first;
		while (dl > M_PI)
			dl -= 2 * M_PI;
		while (dl < -M_PI)
			dl += 2 * M_PI;
		// the spherical excess of the trapezoid between the edge and the equator
		sum += 2 * atan2(tan(dl / 2) * (tan(b1 / 2) + tan(b2 / 2)), 1 + tan(b1 / 2) * tan(b2 / 2));
	}
	return fabs(sum) * R2;
}
