using System;

/// <summary>
/// Gradient noise in one and three dimensions: smooth values of about -1..1 that change slowly
/// with the input and repeat every 256 units.
/// </summary>
public class Perlin {
	const int size = 256;
	// A shuffled 0..255, twice over so that sums of two entries need no wrapping.
	int[] permutation = new int[size * 2];

	public Perlin() {
		Random random = new Random(size);
		int[] values = new int[size];
		for (int i = 0; i < size; i++) {
			values[i] = i;
		}
		for (int i = size - 1; i > 0; i--) {
			int j = random.Next(i + 1);
			int temp = values[i];
			values[i] = values[j];
			values[j] = temp;
		}
		for (int i = 0; i < size * 2; i++) {
			permutation[i] = values[i % size];
		}
	}

	public float Noise(float x) {
		int cell = (int)Math.Floor(x);
		float fx = x - cell;
		int ix = cell & (size - 1);
		float left = Gradient1(permutation[ix], fx);
		float right = Gradient1(permutation[ix + 1], fx - 1);
		// A 1D gradient reaches at most 0.5 between two lattice points; doubled to about -1..1.
		return 2 * Lerp(Fade(fx), left, right);
	}

	public float Noise(float x, float y, float z) {
		int cellX = (int)Math.Floor(x);
		int cellY = (int)Math.Floor(y);
		int cellZ = (int)Math.Floor(z);
		float fx = x - cellX;
		float fy = y - cellY;
		float fz = z - cellZ;
		int ix = cellX & (size - 1);
		int iy = cellY & (size - 1);
		int iz = cellZ & (size - 1);
		float u = Fade(fx);
		float v = Fade(fy);
		float w = Fade(fz);

		// Hashes of the eight corners of the unit cube around the point.
		int a = permutation[ix] + iy;
		int aa = permutation[a] + iz;
		int ab = permutation[a + 1] + iz;
		int b = permutation[ix + 1] + iy;
		int ba = permutation[b] + iz;
		int bb = permutation[b + 1] + iz;

		float x1 = Lerp(u, Gradient3(permutation[aa], fx, fy, fz), Gradient3(permutation[ba], fx - 1, fy, fz));
		float x2 = Lerp(u, Gradient3(permutation[ab], fx, fy - 1, fz), Gradient3(permutation[bb], fx - 1, fy - 1, fz));
		float y1 = Lerp(v, x1, x2);
		x1 = Lerp(u, Gradient3(permutation[aa + 1], fx, fy, fz - 1), Gradient3(permutation[ba + 1], fx - 1, fy, fz - 1));
		x2 = Lerp(u, Gradient3(permutation[ab + 1], fx, fy - 1, fz - 1), Gradient3(permutation[bb + 1], fx - 1, fy - 1, fz - 1));
		float y2 = Lerp(v, x1, x2);
		return Lerp(w, y1, y2);
	}

	// 6t^5 - 15t^4 + 10t^3: flat at both ends, so neighbouring cells join smoothly.
	static float Fade(float t) {
		return t * t * t * (t * (t * 6 - 15) + 10);
	}

	static float Lerp(float t, float a, float b) {
		return a + t * (b - a);
	}

	static float Gradient1(int hash, float x) {
		return (hash & 1) == 0 ? x : -x;
	}

	// One of the twelve cube-edge directions (four of them twice), dotted with the offset.
	static float Gradient3(int hash, float x, float y, float z) {
		int h = hash & 15;
		float first = h < 8 ? x : y;
		float second = h < 4 ? y : (h == 12 || h == 14 ? x : z);
		return ((h & 1) == 0 ? first : -first) + ((h & 2) == 0 ? second : -second);
	}
}
