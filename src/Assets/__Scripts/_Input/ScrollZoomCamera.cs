using UnityEngine;

public class ScrollZoomCamera : Camera2D {
	
	protected Vector2 mpInertia = Vector2.zero;
	
	protected Vector2 mpStartMovementPosition = Vector2.zero;
	protected Vector2 mpStartMovementTime = Vector2.zero;

	protected Vector2 mpTmpBounds = Vector2.zero;
	protected Vector2 mpTmpBoundsY = Vector2.zero;
	
	protected float mpZoomPercent 				= 1.0f;
	protected float mpOffsetY;
	protected bool mpLastDirectionWasUp;
	protected bool mpIsFollowingY;
	
	protected float mpTargetZoom;
	
	protected float mvTmpDistanceToMoveY		= 0.25f;
	
	protected float mpMiddleCharacterPosition;

	public float mIntertiaReducer				= 80.0f;
	public float mBaseLowSpringiness			= 30.0f;
	public float mBaseHighSpringiness			= 60.0f;
	public float mOffsetCatchUp					= 50.0f;
	
	public Vector2 mZoomLimits					= new Vector2(384.0f, 384.0f);
	public Vector2 mZoomLimitPositions 			= new Vector2(0.0f, 0.0f);
	
	public float mDistanceToMoveY				= 0.25f;
	public float mZoomCatchUp					= 10.0f;
	public float mStopSpringinessY				= 4.0f;
	
	public override void Startup(CharacterController2D target, bool goToCharacterPositionOnStartup) {
		
		// Set singleton
		Camera2D.sInstance = this;
		
		// Set transform
		mpTransform = this.transform;
		mpCamera = this.camera;
		
		// Store the original ortholen so we use it as limit
		mDesignOrtographicSize = mpCamera.orthographicSize;
		
		// Set the original ortholen (in case it is corrected by ratio difference with design);
		if(mBaseOrthoSize != mpCamera.orthographicSize) {
			mpCamera.orthographicSize = mBaseOrthoSize;
		}
		
		// Calculate the new orthographic size to fix the design aspect
		mpCamera.orthographicSize = mpCamera.orthographicSize / mpCamera.aspect * mBaseAspectRatio;
		
		// Initializate second camera as well (if there is one)
		SecondaryCamera secondaryCam = FindObjectOfType(typeof(SecondaryCamera)) as SecondaryCamera;
		if (secondaryCam != null) {
			secondaryCam.Startup(mBaseOrthoSize, mpCamera.orthographicSize, this.camera);
		}
		
		// Set offset
		mpOffset = 0.0f;
		
		// Calculate the distance we have to move to see a new border
		mvTmpDistanceToMove = mDistanceToMove * (mpCamera.orthographicSize * mpCamera.aspect);
		mvTmpDistanceToMoveY = mDistanceToMoveY * (mpCamera.orthographicSize);
		
		// Set layer mask
		mLayerMask = 1 << LayerMask.NameToLayer("RaycastPlane");
		
		// Check if there are bounds, if not, locate camera to target position
		if(mBounds.x == 0 && mBounds.y == 0) {
			mBounds.x = mpTransform.position.x;
			mBounds.y = mpTransform.position.x;
			
			this.mTarget = null;
			
			this.mBaseOrthoSize = mpCamera.orthographicSize;
		} else {
			
			this.mBaseOrthoSize = mpCamera.orthographicSize;
			
			// Set middle position
			this.UpdateMiddlePosition();
			
			if(mpMiddleCharacterPosition > mZoomLimitPositions.y) {
				mpCamera.orthographicSize = mZoomLimits.x;
			} else if(mpMiddleCharacterPosition < mZoomLimitPositions.x) {
				mpCamera.orthographicSize = mZoomLimits.y;
			} else {
				float pos = (mZoomLimitPositions.y - mpMiddleCharacterPosition) / 
							(mZoomLimitPositions.y - mZoomLimitPositions.x);
				
				float zoom = mZoomLimits.x + ((mZoomLimits.y - mZoomLimits.x) * pos);
				mpCamera.orthographicSize = zoom;
			}
			
			mpZoomPercent = mpCamera.orthographicSize / mZoomLimits.y;
			
			// Once we have all set, we calculate bounds
			this.CalculateBounds();
			
			// Check if target is assigned
			if(target != null) {
	
				this.mTarget = target.transform;
			} else {
				
				// Then we make a cinematic move to the current target's position
				this.mCinematicCamera = base.gameObject.AddComponent<CinematicCamera>();
				this.mCinematicCamera.Startup(mBounds, goToCharacterPositionOnStartup);
				
				return;
			}
			
			if(!goToCharacterPositionOnStartup) {
				Vector3 cameraPosition = mpTransform.position;
				
				cameraPosition.x = mTarget.position.x - mpOffset;
				cameraPosition.y = mpMiddleCharacterPosition - mpOffsetY;
				
				if(cameraPosition.x < mBounds.x) {
					cameraPosition.x = mBounds.x;
				} else if(cameraPosition.x > mBounds.y) {
					cameraPosition.x = mBounds.y;
				}
				
				if(cameraPosition.y < mpTmpBoundsY.x) {
					cameraPosition.y = mpTmpBoundsY.x;
				} else if(cameraPosition.y > mpTmpBoundsY.y) {
					cameraPosition.y = mpTmpBoundsY.y;
				}
				
				mpTransform.position = cameraPosition;
			}
		}

		mpLastGoal = mpTransform.position.x;
		
		// Then we make a cinematic move to the current target's position
		this.mCinematicCamera = base.gameObject.AddComponent<CinematicCamera>();
		this.mCinematicCamera.Startup(mBounds, goToCharacterPositionOnStartup);
		if(goToCharacterPositionOnStartup)
			SwitchToCinematic();
	}

	public override void UpdateCamera() {
		if(mTarget == null) return;
		
		Vector3 goalPosition = mpTransform.position;
		
		if(mpForceGoal) {
			goalPosition = GetForcedGoal();
		} else {
		
			UpdateMiddlePosition();
			
			// Develop catch up mechanicv 
			// We only follow if inmediate target is in totally new position (one screen away from actual position)
			if(mpIsFollowing) {
				goalPosition.x = GetCatchUpPositionX();
			} else {
				goalPosition.x = GetNormalPositionX();
			}
			
			if(mpIsFollowingY) {
				goalPosition.y = GetCatchUpPositionY();
			} else {
				goalPosition.y = GetNormalPositionY();
			}
		}
		
		// Finally, we make sure that wen don't bypass the camera bounds
		// Check if the position is outside the camera bounds, and if so, we correct it
		// We have to use mpTmpBounds because we are calculating bounds in real time as the camera is zooming in or zooming out
		if(goalPosition.x < mpTmpBounds.x) {
			goalPosition.x = mpTmpBounds.x;
		} else if(goalPosition.x > mpTmpBounds.y) {
			goalPosition.x = mpTmpBounds.y;
		}
		
		if(goalPosition.y < mpTmpBoundsY.x) {
			goalPosition.y = mpTmpBoundsY.x;
		} else if(goalPosition.y > mpTmpBoundsY.y) {
			goalPosition.y = mpTmpBoundsY.y;
		}
		
		// Set target position (set Z as actual so we don't get out of the map
		mpTransform.position = goalPosition;
	}
	
	protected void UpdateMiddlePosition() {
			// Set middle position
		mpMiddleCharacterPosition = 0.5f * (CharacterController2D.GetCharacter().GetTopPosition().y - CharacterController2D.GetCharacter().transform.position.y);
		mpMiddleCharacterPosition += CharacterController2D.GetCharacter().transform.position.y;
		Debug.DrawLine(new Vector3(-100000, mpMiddleCharacterPosition, 0), new Vector3(100000, mpMiddleCharacterPosition, 0));
	}
	
	protected void UpdateZoom() {
		if(mpMiddleCharacterPosition > mZoomLimitPositions.y) {
			mpTargetZoom = mZoomLimits.x;
		} else if(mpMiddleCharacterPosition < mZoomLimitPositions.x) {
			mpTargetZoom = mZoomLimits.y;
		} else {
			float pos = (mZoomLimitPositions.y - mpMiddleCharacterPosition) / 
						(mZoomLimitPositions.y - mZoomLimitPositions.x);
			
			float zoom = mZoomLimits.x + ((mZoomLimits.y - mZoomLimits.x) * pos);
			mpTargetZoom = zoom;
		}
		
		if(mpCamera.orthographicSize != mpTargetZoom) {
			mpCamera.orthographicSize += ((mpTargetZoom - mpCamera.orthographicSize) * Time.deltaTime * mZoomCatchUp);
			mpZoomPercent = mpCamera.orthographicSize / mZoomLimits.y;
		}
		
		// Recalculat bounds if necessary
		ReCalculateBounds();	
	}
	
	// Method GetCatchUpPositionX
	// Moves the camera to catch up with the target
	protected float GetCatchUpPositionX() {
		
		float characterDirection = CharacterController2D.GetCharacter().mMovementDirection.x;
		
		if(mpOffset == 0 || characterDirection == 0 || 
			((characterDirection > 0 && mpLastDirectionWasLeft) || (characterDirection < 0 && !mpLastDirectionWasLeft))) {

			mpInertia.x = (mpTransform.position.x - mpStartMovementPosition.x) / (Time.time - mpStartMovementTime.x);
			
			if((characterDirection > 0 && mpLastDirectionWasLeft) || (characterDirection < 0 && !mpLastDirectionWasLeft)) {
				if(Mathf.Abs(mpInertia.x) > mIntertiaReducer) {
					mStopSpringiness = mBaseHighSpringiness * (Mathf.Abs(mpInertia.x) / mIntertiaReducer);
				} else {
					mStopSpringiness = mBaseHighSpringiness;
				}
			} else {
				if(Mathf.Abs(mpInertia.x) > mIntertiaReducer) {
					mStopSpringiness = mBaseLowSpringiness * (Mathf.Abs(mpInertia.x) / mIntertiaReducer);
				} else {
					mStopSpringiness = mBaseLowSpringiness;
				}
			}

			mpOffset = 0.0f;
			
			mpIsFollowing = false; // Reset following
			return mpTransform.position.x;
		}
		
		
		float position = mpTransform.position.x;
		position = mpTransform.position.x + (((mTarget.position.x - mpOffset) - mpTransform.position.x) * (Time.deltaTime * mSpringiness));
		
		if(mpOffset > 0) {
			mpOffset -= (Time.deltaTime * mOffsetCatchUp);
			
			if(mpOffset < 0) mpOffset = 0.01f;
		} else {
			mpOffset += (Time.deltaTime * mOffsetCatchUp);
			
			if(mpOffset > 0) mpOffset = 0.01f;
		}
		
		return position;
	}
	
	// Method GetCatchUpPositionY
	// Moves the camera to catch up with the target
	protected float GetCatchUpPositionY() {
		
		float characterDirection = CharacterController2D.GetCharacter().mMovementDirection.y;
		
		if(mpOffsetY == 0 || characterDirection == 0 || 
			((characterDirection < 0 && mpLastDirectionWasUp) || (characterDirection > 0 && !mpLastDirectionWasUp))) {

			mpInertia.y = (mpTransform.position.y - mpStartMovementPosition.y) / (Time.time - mpStartMovementTime.y);
			
			if((characterDirection < 0 && mpLastDirectionWasUp) || (characterDirection > 0 && !mpLastDirectionWasUp)) {
				if(Mathf.Abs(mpInertia.y) > mIntertiaReducer) {
					mStopSpringinessY = mBaseHighSpringiness * (Mathf.Abs(mpInertia.y) / mIntertiaReducer);
				} else {
					mStopSpringinessY = mBaseHighSpringiness;
				}
			} else {
				if(Mathf.Abs(mpInertia.y) > mIntertiaReducer) {
					mStopSpringinessY = mBaseLowSpringiness * (Mathf.Abs(mpInertia.y) / mIntertiaReducer);
				} else {
					mStopSpringinessY = mBaseLowSpringiness;
				}
			}

			mpOffsetY = 0.0f;
			
			mpIsFollowingY = false; // Reset following
			return mpTransform.position.y;
		}
		
		
		float position = mpTransform.position.y;
		position = mpTransform.position.y + (((mpMiddleCharacterPosition - mpOffsetY) - mpTransform.position.y) * (Time.deltaTime * mSpringiness));
		
		if(mpOffsetY > 0) {
			mpOffsetY -= (Time.deltaTime * mOffsetCatchUp);
			
			if(mpOffsetY < 0) mpOffsetY = 0.01f;
		} else {
			mpOffsetY += (Time.deltaTime * mOffsetCatchUp);
			
			if(mpOffsetY > 0) mpOffsetY = 0.01f;
		}
		
		return position;
	}
	
	// Method GetNormalPositionX
	// Updates following geometry and gets mNormalPositicion position
	protected float GetNormalPositionX() {
		
		float position = mpTransform.position.x;
		
		// Determinate the camera offset
		if((mTarget.position.x > mpTransform.position.x + mpZoomPercent * mvTmpDistanceToMove) &&
			CharacterController2D.GetCharacter().mMovementDirection.x > 0) {
			mpLastDirectionWasLeft = false;	
			mpIsFollowing = true;
				
			mpOffset = mTarget.position.x - mpTransform.position.x;
			mpStartMovementPosition.x = mpTransform.position.x;
			mpStartMovementTime.x = Time.time;
				
			position = GetCatchUpPositionX();
		} else if((mTarget.position.x < mpTransform.position.x - mpZoomPercent * mvTmpDistanceToMove) &&
			CharacterController2D.GetCharacter().mMovementDirection.x < 0) {
			mpLastDirectionWasLeft = true;
			mpIsFollowing = true;
				
			mpOffset = mTarget.position.x - mpTransform.position.x;
			mpStartMovementPosition.x = mpTransform.position.x;
			mpStartMovementTime.x = Time.time;

			position = GetCatchUpPositionX();
		} else {
			if(mpInertia.x > 0) {
				position = mpTransform.position.x + (mpInertia.x * Time.deltaTime);
			
				mpInertia.x = mpInertia.x - (mStopSpringiness * Time.deltaTime);
				
				if(mpInertia.x <= 0) {
					mpInertia.x = 0;
				}
			} else if(mpInertia.x < 0) {
				position = mpTransform.position.x + (mpInertia.x * Time.deltaTime);
			
				mpInertia.x = mpInertia.x  + (mStopSpringiness * Time.deltaTime);
				
				if(mpInertia.x >= 0) {
					mpInertia.x = 0;
				}	
			}
		}
		
		return position;
	}
	
	// Method GetNormalPositionY
	// Updates following geometry and gets mNormalPositicion position
	protected float GetNormalPositionY() {
		
		float characterMiddlePosition = mpMiddleCharacterPosition;
		
		float position = mpTransform.position.y;
		
		// Determinate the camera offset
		if((characterMiddlePosition > mpTransform.position.y + mpZoomPercent * mvTmpDistanceToMoveY) &&
			CharacterController2D.GetCharacter().mMovementDirection.y > 0) {
			mpLastDirectionWasUp = true;	
			mpIsFollowingY = true;
				
			mpOffsetY = mpMiddleCharacterPosition - mpTransform.position.y;
			mpStartMovementPosition.y = mpTransform.position.y;
			mpStartMovementTime.y = Time.time;
				
			position = GetCatchUpPositionY();
		} else if((characterMiddlePosition < mpTransform.position.y - mpZoomPercent * mvTmpDistanceToMoveY) &&
			CharacterController2D.GetCharacter().mMovementDirection.y < 0) {
			mpLastDirectionWasUp = false;
			mpIsFollowingY = true;
				
			mpOffsetY = mpMiddleCharacterPosition - mpTransform.position.y;
			mpStartMovementPosition.y = mpTransform.position.y;
			mpStartMovementTime.y = Time.time;

			position = GetCatchUpPositionY();
		} else {
			if(mpInertia.y > 0) {
				position = mpTransform.position.y + (mpInertia.y * Time.deltaTime);
			
				mpInertia.y = mpInertia.y - (mStopSpringinessY * Time.deltaTime);
				
				if(mpInertia.y <= 0) {
					mpInertia.y = 0;
				}
			} else if(mpInertia.y < 0) {
				position = mpTransform.position.y + (mpInertia.y * Time.deltaTime);
			
				mpInertia.y = mpInertia.y  + (mStopSpringinessY * Time.deltaTime);
				
				if(mpInertia.y >= 0) {
					mpInertia.y = 0;
				}	
			}
		}
		
		return position;
	}
	
	public override void Stabilize() {
		base.Stabilize();
		
		this.mpInertia = Vector2.zero;
	}

	private void CalculateBounds() {
		// Calculate the actual bounds using temporal bounds
		ReCalculateBounds();
		
		Vector3 position = transform.position;
		
		// Check if the position is outside the camera bounds, and if so, we correct it
		// We have to use mpTmpBounds because we are calculating bounds in real time as the camera is zooming in or zooming out
		if(position.x < mpTmpBounds.x) {
			position.x = mpTmpBounds.x;
			transform.position = position;
		} else if(position.x > mpTmpBounds.y) {
			position.x = mpTmpBounds.y;
			transform.position = position;
		}
		
		if(position.y < mpTmpBoundsY.x) {
			position.y = mpTmpBoundsY.x;
			transform.position = position;
		} else if(position.y > mpTmpBoundsY.y) {
			position.y = mpTmpBoundsY.y;
			transform.position = position;
		}
	}
	
	public void ReCalculateBounds() {
		if(mBounds == Vector2.zero) {
			mTarget = null;
			return;
		}
		
		float cameraSize = mpCamera.aspect * mpCamera.orthographicSize;
		mpTmpBounds.x = mBounds.x + cameraSize;
		mpTmpBounds.y = mBounds.y - cameraSize;
		
		mpTmpBoundsY.x = mVerticalBounds.x + mpCamera.orthographicSize;
		mpTmpBoundsY.y = mVerticalBounds.y - mpCamera.orthographicSize;
	}
	
	private void OnDrawGizmosSelected() {
		if(this.camera == null) return;
		
		Vector3 firstVector = transform.position;
		Vector3 secondVector = transform.position;
		
		firstVector.x = mBounds.x;
		secondVector.x = mBounds.x;
		firstVector.y -= this.camera.orthographicSize;
		secondVector.y += this.camera.orthographicSize;
		Gizmos.DrawLine(firstVector, secondVector);
		
		firstVector.x = mBounds.y;
		secondVector.x = mBounds.y;
		Gizmos.DrawLine(firstVector, secondVector);
		
		if(mVerticalBounds == Vector2.zero) return;
		
		Vector3 firstVectorY = transform.position;
		Vector3 secondVectorY = transform.position;
		
		firstVectorY.x += 1000.0f;
		secondVectorY.x -= 1000.0f;
		firstVectorY.y = mVerticalBounds.x;
		secondVectorY.y = mVerticalBounds.x;
		
		Gizmos.DrawLine(firstVectorY, secondVectorY);
		
		firstVectorY.y = mVerticalBounds.y;
		secondVectorY.y = mVerticalBounds.y;
		
		Gizmos.DrawLine(firstVectorY, secondVectorY);
		
		firstVectorY.z = secondVectorY.z = 0.0f;
		firstVectorY.x = -1000.0f;
		secondVectorY.x = 1000.0f;
		Gizmos.color = Color.blue;
		firstVectorY.y = mZoomLimitPositions.y;
		secondVectorY.y = mZoomLimitPositions.y;
		Gizmos.DrawLine(firstVectorY, secondVectorY);
		
		firstVectorY.y = mZoomLimitPositions.x;
		secondVectorY.y = mZoomLimitPositions.x;
		Gizmos.DrawLine(firstVectorY, secondVectorY);
	}
}
