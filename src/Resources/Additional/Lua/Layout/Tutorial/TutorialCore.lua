-- The tutorial's core script (Tutorial.TUTORIAL_LUA_CORE_SCRIPT): Tutorial.cs calls its functions by a scenario
-- line's command, with the line's parameter table; this is the Tutorial component. A function moves the scenario
-- on with this:StepNext(), at once or when the player or the server has answered.
return function(this, field)
	-- TutorialInputModule.RestrictType.Click
	local CLICK = 1
	-- the target the current step asks the player to tap
	local restricted = nil

	-- A target's tap moves the scenario on only while its step asks for it; a tap out of order is ignored.
	local function Used(target)
		if restricted == nil or restricted ~= target then
			return
		end
		restricted = nil
		this.inputModule:SetRestrictTarget(nil, 0, nil)
		this:StepNext()
	end

	return {
		-- the server's answer to each progress sent
		PacketDispatch = { [PacketConst.PK_TUTORIAL_SET_PROGRESS] = "OnProgress" },

		-- { isActive }: fades the loading screen out over the scene, or in (the player plays)
		Loading = function(param)
			if param.isActive then
				LoadingManager.Instance:FadeOut(0.2, true)
			else
				LoadingManager.Instance:FadeIn(0.2, false)
			end
			this:StepNext()
		end,

		-- { key }: the text of the message box, from the "tutorial" texts; closing the box moves on
		Message = function(param)
			return I18n.Instance:t(param.key, "tutorial")
		end,

		-- { path }: only the object at path takes the player's tap, which moves on
		Restrict = function(param)
			local target = GameObject.Find(param.path)
			local used = function() Used(target) end
			restricted = target
			this.inputModule:SetRestrictTarget(target, CLICK, used)
			target:GetComponent(Button).onClick:AddListener(used)
		end,

		-- { addStep, phase, save }: sends the progress; the server's answer moves on
		SendProgress = function(param)
			this:SendProgress(param.addStep == true, param.phase, param.save == true)
		end,

		OnProgress = function(msg)
			if msg.IsStateOK then
				this:StepNext()
			end
		end,

		-- { scene }: a SceneManager.SceneId name; the scenario ends with the scene it leaves
		LoadScene = function(param)
			SceneManager.Instance:LoadScene(Bridge:ParseEnum("Saga", "SceneManager", "SceneId", param.scene), nil)
		end,
	}
end
