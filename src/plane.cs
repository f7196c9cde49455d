using UnityEngine;

/*
 * A surface of the penalty scene that the ball bounces off (ballPhysics): a quad given by its four
 * corners (nets and walls; point0-point1 is one edge, point2-point3 the opposite one), or an
 * axis-aligned box given by two opposite corners (posts and crossbar). checkCollision tests the
 * ball's step from origin to destination; on a hit it gives the bounced velocity (the normal part
 * reversed, the whole scaled by soft) and the bounced end of the step.
 */
public class plane {

	public float soft = 0.3f;
	public Vector3 new_velocity;
	public Vector3 new_destination;

	private Vector3 point0, point1, point2, point3;
	private bool box;
	private Vector3 min, max;

	public plane(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3){
		point0 = p0;
		point1 = p1;
		point2 = p2;
		point3 = p3;
	}

	public plane(float x1, float y1, float z1, float x2, float y2, float z2){
		box = true;
		min = new Vector3(Mathf.Min(x1, x2), Mathf.Min(y1, y2), Mathf.Min(z1, z2));
		max = new Vector3(Mathf.Max(x1, x2), Mathf.Max(y1, y2), Mathf.Max(z1, z2));
	}

	public bool checkCollision(Vector3 origin, Vector3 destination, Vector3 velocity){
		float t;
		Vector3 normal;
		if (box){
			if (!hitBox(origin, destination, out t, out normal)){
				return false;
			}
		}
		else{
			//The quad as two triangles: point0, point1, point2 and point1, point3, point2
			if (!hitTriangle(origin, destination, point0, point1, point2, out t, out normal) &&
				!hitTriangle(origin, destination, point1, point3, point2, out t, out normal)){
				return false;
			}
		}

		new_velocity = reflect(velocity, normal) * soft;
		Vector3 hit = origin + (destination - origin) * t;
		new_destination = hit + reflect(destination - hit, normal) * soft;
		return true;
	}

	private static Vector3 reflect(Vector3 v, Vector3 normal){
		return v - 2 * Vector3.Dot(v, normal) * normal;
	}

	private static bool hitTriangle(Vector3 origin, Vector3 destination, Vector3 a, Vector3 b, Vector3 c, out float t, out Vector3 normal){
		t = 0;
		normal = Vector3.Cross(b - a, c - a).normalized;
		Vector3 step = destination - origin;
		float d0 = Vector3.Dot(origin - a, normal);
		float d1 = Vector3.Dot(destination - a, normal);
		if (d0 * d1 > 0 || d0 == d1){
			return false;
		}
		t = d0 / (d0 - d1);
		Vector3 p = origin + step * t;
		//Inside the triangle when p is on the inner side of its three edges
		return Vector3.Dot(Vector3.Cross(b - a, p - a), normal) >= 0 &&
			Vector3.Dot(Vector3.Cross(c - b, p - b), normal) >= 0 &&
			Vector3.Dot(Vector3.Cross(a - c, p - c), normal) >= 0;
	}

	//The step enters the box through one face (a step that starts inside does not hit)
	private bool hitBox(Vector3 origin, Vector3 destination, out float t, out Vector3 normal){
		t = 0;
		normal = Vector3.zero;
		float tEnter = 0, tExit = 1;
		int axisEnter = -1;
		for (int axis = 0; axis < 3; axis++){
			float o = origin[axis];
			float s = destination[axis] - o;
			if (Mathf.Abs(s) < 1e-6f){
				if (o < min[axis] || o > max[axis]){
					return false;
				}
				continue;
			}
			float t0 = (min[axis] - o) / s;
			float t1 = (max[axis] - o) / s;
			if (t0 > t1){
				float aux = t0;
				t0 = t1;
				t1 = aux;
			}
			if (t0 > tEnter){
				tEnter = t0;
				axisEnter = axis;
			}
			if (t1 < tExit){
				tExit = t1;
			}
			if (tEnter > tExit){
				return false;
			}
		}
		if (axisEnter == -1){
			return false;
		}
		t = tEnter;
		normal[axisEnter] = destination[axisEnter] > origin[axisEnter] ? -1 : 1;
		return true;
	}
}
