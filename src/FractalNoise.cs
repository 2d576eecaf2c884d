using System;

/// <summary>
/// Octaves of Perlin noise added together: each octave has lacunarity times the frequency of the
/// one before and a weight of frequency^-H. The hybrid multifractal lets each octave's weight
/// follow the signal so far, so smooth stretches stay smooth.
/// </summary>
public class FractalNoise {
	Perlin noise = new Perlin();
	float lacunarity;
	float octaves;
	float[] exponents;

	public FractalNoise(float H, float lacunarity, float octaves) {
		this.lacunarity = lacunarity;
		this.octaves = octaves;
		exponents = new float[(int)octaves + 1];
		float frequency = 1;
		for (int i = 0; i < exponents.Length; i++) {
			exponents[i] = (float)Math.Pow(frequency, -H);
			frequency *= lacunarity;
		}
	}

	public float HybridMultifractal(float x, float y, float offset) {
		float result = (noise.Noise(x, y, 0) + offset) * exponents[0];
		float weight = result;
		x *= lacunarity;
		y *= lacunarity;
		int i;
		for (i = 1; i < (int)octaves; i++) {
			if (weight > 1) {
				weight = 1;
			}
			float signal = (noise.Noise(x, y, 0) + offset) * exponents[i];
			result += weight * signal;
			weight *= signal;
			x *= lacunarity;
			y *= lacunarity;
		}
		// The fraction of the octave count adds part of one more octave.
		result += (octaves - (int)octaves) * noise.Noise(x, y, 0) * exponents[i];
		return result;
	}
}
