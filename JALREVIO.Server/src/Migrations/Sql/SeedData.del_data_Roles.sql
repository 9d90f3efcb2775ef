-- Removes the 14 roles; their AspNetUserRoles and AspNetRoleClaims rows go with them by cascade.
DELETE FROM AspNetRoles
WHERE  NormalizedName IN ('ADMINREAD', 'ADMINWRITE', 'MASTERDATAREAD', 'MASTERDATAWRITE',
                          'PAYINGOFFICESREAD', 'PAYINGOFFICESWRITE', 'CHECKLISTSREAD', 'CHECKLISTSWRITE',
                          'DEFECTSREAD', 'DEFECTSWRITE', 'MEASURESREAD', 'MEASURESWRITE',
                          'EFFECTIVENESSREAD', 'EFFECTIVENESSWRITE');
